/// <summary>
/// The message box, whose model keeps the unread counts.
/// </summary>
public static class UIMessage
{
    public static MessageModel model = new MessageModel();
}
