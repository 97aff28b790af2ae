using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading bar of the cloud screen.
/// </summary>
public class UILoading : MonoBehaviour
{
    public GameObject bar;
    public Text percent;

    public bool progressActive
    {
        get { return bar.activeSelf; }
        set { bar.SetActive(value); }
    }

    public float progress
    {
        set { percent.text = (int)(value * 100) + "%"; }
    }
}
