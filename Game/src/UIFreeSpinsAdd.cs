/*
 * Shows a "+N" gain text and plays its Show animation through the static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFreeSpinsAdd : MonoBehaviour
{
    Animator anim;
    Text txt;

    static UIFreeSpinsAdd add;

    void Awake()
    {
        anim = GetComponent<Animator>();
        txt = GetComponent<Text>();
        add = this;
    }

    public static void Show(int num = 1)
    {
        add.txt.text = string.Format("+{0}", num);
        add.anim.SetTrigger("Show");
    }

    public void UpdateText()
    {
        GetComponentInParent<UIFreeSpins>().UpdateTili();
    }
}
