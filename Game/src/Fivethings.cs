using System.Collections.Generic;

/// <summary>
/// The five daily things to do; each is marked done by name.
/// </summary>
public static class Fivethings
{
    public static HashSet<string> done = new HashSet<string>();

    public static void ChangeStatus(string name)
    {
        done.Add(name);
    }
}
