using System.Collections;
using UnityEngine;

/// <summary>
/// A window that scales in from hideScale when shown, and scales back and hides when hidden.
/// </summary>
public class Popup : MonoBehaviour
{
    public Vector3 hideScale = new Vector3(0.5f, 0.5f, 1f);
    public float duration = 0.2f;

    public IEnumerator Show(bool immediate = false)
    {
        gameObject.SetActive(true);
        yield return Scale(hideScale, Vector3.one, immediate);
    }

    public IEnumerator Hide(bool immediate = false)
    {
        yield return Scale(Vector3.one, hideScale, immediate);
        gameObject.SetActive(false);
    }

    IEnumerator Scale(Vector3 from, Vector3 to, bool immediate)
    {
        for (float t = 0; !immediate && t < duration; t += Time.deltaTime)
        {
            transform.localScale = from + (to - from) * (t / duration);
            yield return null;
        }
        transform.localScale = to;
    }
}
