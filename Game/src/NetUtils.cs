/// <summary>
/// Network notices.
/// </summary>
public static class NetUtils
{
    public static void BadNetwork()
    {
        TopTip.Show(Language.GetText("Common.BadNetwork"));
    }
}
