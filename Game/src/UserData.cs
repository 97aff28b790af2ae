/// <summary>
/// The logged-in player.
/// </summary>
public class UserData
{
    public long uid;
    public string mtkey = "";
    public string socketUrl = "";
    public long money;
    // The money the wheel has already paid out, ahead of the shown money.
    public long __money;
    public string payType = "official";
    public int buyNum;
    public bool isSimAvailiable;
}
