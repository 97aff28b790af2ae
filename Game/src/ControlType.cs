/// <summary>
/// How the player drags the map: with the mouse, or by touch.
/// </summary>
public enum ControlType
{
    mouseControl,
    touchControl
}
