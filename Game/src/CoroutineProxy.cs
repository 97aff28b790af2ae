using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on one hidden object that lives for the game.
/// </summary>
public class CoroutineProxy : MonoBehaviour
{
    static CoroutineProxy mInstance;

    static CoroutineProxy Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("CoroutineProxy");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<CoroutineProxy>();
            }
            return mInstance;
        }
    }

    public static Coroutine Start(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void Stop(Coroutine routine)
    {
        Instance.StopCoroutine(routine);
    }
}
