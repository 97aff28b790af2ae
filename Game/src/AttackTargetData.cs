/// <summary>
/// A player who attacked this one, as a row of the bad guys list shows it.
/// </summary>
public class AttackTargetData
{
    public int rank;
    public string nick = "";
    public int attackCount;
    public int head;
    public string headUrl = "";
}
