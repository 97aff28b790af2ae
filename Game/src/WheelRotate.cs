using UnityEngine;

/// <summary>
/// The wheel of the main scene; isFinish is true while it is not spinning.
/// </summary>
public class WheelRotate : MonoBehaviour
{
    public bool isFinish = true;
}
