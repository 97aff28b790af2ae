using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On its button's click, sends the message up to the screen that handles it, with what was clicked:
/// type, targetName, target (this object) and param.
/// </summary>
[RequireComponent(typeof(Button))]
public class UIClickSender : MonoBehaviour
{
    public string message = "clickDelegate";
    public string type = "";
    public string targetName = "";
    public string param = "";

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Click);
    }

    void Click()
    {
        SendMessageUpwards(message, Utils.Hash("type", type, "targetName", targetName, "target", gameObject, "param", param));
    }
}
