using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one value of an "updateData" message: as text on a Text, or as shown/hidden on an Image.
/// </summary>
public class UIDataReceiver : MonoBehaviour
{
    public string key;

    void updateData(Hashtable data)
    {
        if (!data.ContainsKey(key))
            return;
        Text text = GetComponent<Text>();
        if (text != null)
            text.text = data[key].ToString();
        else
            GetComponent<Image>().enabled = (bool)data[key];
    }
}
