/// <summary>
/// The richest player the wheel shows.
/// </summary>
public class CashKing
{
    public string name = "";
    public long money;
    public int cur_pic;
    public string fbpic = "";
}
