using System.Collections;
using UnityEngine;

/// <summary>
/// The start: the object of the first scene that sets the game's parts going.
/// </summary>
public class Main : MonoBehaviour
{
    IEnumerator Start()
    {
        FindObjectOfType<Effects>().Initialize();
        yield return CameraMoveEffect.Init();
    }
}
