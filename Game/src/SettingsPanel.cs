/// <summary>
/// The settings panel; feedbackNoticeVisible shows the notice on its feedback button.
/// </summary>
public static class SettingsPanel
{
    public static bool feedbackNoticeVisible;
}
