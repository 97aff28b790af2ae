using UnityEngine;

/// <summary>
/// The game's shared state: the player's data and the scene objects every screen reaches.
/// </summary>
public static class Global
{
    public static UserData userData = new UserData();
    public static IslandData islandData = new IslandData();
    public static WheelData wheelData = new WheelData();
    public static MainCamera camera;
    public static GameObject canvas;
    public static Camera uiEffectCamera;
    // A screen or an animation holds the game; popups wait until it is free.
    public static bool busy;
    // Input is locked while the camera is being moved by code.
    public static bool locked;
    public static bool loadingActive;
    public static bool isGuest;
}
