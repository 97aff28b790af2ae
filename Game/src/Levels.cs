/*
 * Named integer constants for the login and main levels.
 */
using UnityEngine;

public class Levels
{
    public const int Login = 0;
    public const int Main  = 1;
}
