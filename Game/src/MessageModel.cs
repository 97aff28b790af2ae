/// <summary>
/// The message box's counts: SystemRewardCount is the number of unread system rewards.
/// </summary>
public class MessageModel
{
    public int SystemRewardCount;
}
