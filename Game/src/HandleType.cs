/// <summary>
/// What another player did to this one.
/// </summary>
public enum HandleType
{
    Attack,
    Steal,
    Shield,
    Destroy
}
