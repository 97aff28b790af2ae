using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name, from Resources/Sounds, on one object that lives for the game.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    static AudioPlayer mInstance;
    AudioSource source;

    public static void Play(string name)
    {
        if (mInstance == null)
        {
            GameObject go = new GameObject("AudioPlayer");
            DontDestroyOnLoad(go);
            mInstance = go.AddComponent<AudioPlayer>();
            mInstance.source = go.AddComponent<AudioSource>();
        }
        mInstance.source.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
    }
}
