/*
 * Raises the BindAccount event with argument 1 when the child button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFreeSpinsConnect : MonoBehaviour
{
    private Button btnConnect;
    void Awake()
    {
        btnConnect = GetComponentInChildren<Button>();
        btnConnect.onClick.AddListener(OnBtnConnectClick);
    }

    void OnBtnConnectClick()
    {
        EventCenter.Invoke("BindAccount", 1);
    }
}
