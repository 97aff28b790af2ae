using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message at the top of the screen that hides itself after a while.
/// </summary>
public class TopTip : MonoBehaviour
{
    static TopTip mInstance;
    public Text text;
    public float showTime = 2f;
    Coroutine hiding;

    public static TopTip Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Utils.LoadUI<TopTip>("Prefabs/UI/TopTip");
            }
            return mInstance;
        }
    }

    public static void Show(string message)
    {
        Instance.gameObject.SetActive(true);
        Instance.text.text = message;
        if (Instance.hiding != null)
            Instance.StopCoroutine(Instance.hiding);
        Instance.hiding = Instance.StartCoroutine(Instance.HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(showTime);
        gameObject.SetActive(false);
    }
}
