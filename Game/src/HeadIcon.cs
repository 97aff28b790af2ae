using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's picture on a row: "head/n" is a built-in picture, anything else the address of the picture.
/// </summary>
[RequireComponent(typeof(Image))]
public class HeadIcon : MonoBehaviour
{
    public string url;

    void updateData(Hashtable data)
    {
        if (!data.ContainsKey("head"))
            return;
        string head = (string)data["head"];
        url = head.StartsWith("head/") ? null : head;
        GetComponent<Image>().sprite = url == null ? Resources.Load<Sprite>(head) : null;
    }
}
