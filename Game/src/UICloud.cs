using UnityEngine;

/// <summary>
/// The cloud screen that covers the map while it loads; its clouds roll in for playTime seconds.
/// </summary>
public class UICloud : MonoBehaviour
{
    static UICloud mInstance;
    public UILoading Loading;
    public float playTime = 0.5f;
    float shownAt;

    public static UICloud instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Utils.LoadUI<UICloud>("Prefabs/UI/UICloud");
            }
            return mInstance;
        }
    }

    public bool ShowLoading
    {
        get { return gameObject.activeSelf; }
        set
        {
            gameObject.SetActive(value);
            shownAt = Time.time;
        }
    }

    public bool isPlayingComplete()
    {
        return Time.time - shownAt >= playTime;
    }
}
