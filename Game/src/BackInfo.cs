using UnityEngine.Events;

/// <summary>
/// Tells the window stack which window opened or closed, and how the back key closes it.
/// </summary>
public class BackInfo
{
    public string name;
    public UnityAction close;
    // Closing this window clears the whole stack.
    public bool isCleanList;

    public BackInfo(string name)
    {
        this.name = name;
    }
}
