using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server's announcement, scrolling across the top of the screen for a while.
/// </summary>
public class Horn : MonoBehaviour
{
    static Horn mInstance;
    public Text text;
    public float showTime = 5f;
    Coroutine hiding;

    public static bool visible { get { return mInstance != null && mInstance.gameObject.activeSelf; } }

    public static void Show(string message)
    {
        if (mInstance == null)
        {
            mInstance = Utils.LoadUI<Horn>("Prefabs/UI/Horn");
        }
        mInstance.gameObject.SetActive(true);
        mInstance.text.text = message;
        if (mInstance.hiding != null)
            mInstance.StopCoroutine(mInstance.hiding);
        mInstance.hiding = mInstance.StartCoroutine(mInstance.HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(showTime);
        gameObject.SetActive(false);
    }
}
