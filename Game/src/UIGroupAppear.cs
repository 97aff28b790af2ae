using System.Collections;
using UnityEngine;

/// <summary>
/// Shows its items one after another, once they are given.
/// </summary>
public class UIGroupAppear : MonoBehaviour
{
    public GameObject[] items;
    public float interval = 0.1f;

    IEnumerator Start()
    {
        while (items == null)
            yield return null;
        foreach (GameObject item in items)
            item.SetActive(false);
        foreach (GameObject item in items)
        {
            yield return new WaitForSeconds(interval);
            item.SetActive(true);
        }
    }
}
