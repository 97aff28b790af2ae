using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message shown for showTime seconds, then hidden; showing it again restarts the time.
/// </summary>
public class TimedMessage : MonoBehaviour
{
    public Text text;
    public float showTime = 2f;
    Coroutine hiding;

    protected void ShowMessage(string message)
    {
        gameObject.SetActive(true);
        text.text = message;
        if (hiding != null)
            StopCoroutine(hiding);
        hiding = StartCoroutine(HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(showTime);
        gameObject.SetActive(false);
    }
}
