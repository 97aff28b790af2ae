using UnityEngine;

/// <summary>
/// The game's main camera, behind Global.camera.
/// </summary>
public class MainCamera : MonoBehaviour
{
    // Set while the camera moves, so the move effect shows.
    public bool showMovingEffect;
    // Set while the camera shows the wheel or an island, where popups may open.
    public bool isPlayOrIsland = true;

    void Awake()
    {
        Global.camera = this;
    }
}
