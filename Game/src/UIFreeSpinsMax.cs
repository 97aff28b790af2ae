/*
 * Plays the Show animation and the max-reached tip, using the static instance set in Awake.
 */
using UnityEngine;

public class UIFreeSpinsMax : MonoBehaviour
{
    Animator anim;

    static UIFreeSpinsMax max;

    void Awake()
    {
        anim = GetComponent<Animator>();
        max = this;
    }

    public static void Show()
    {
        max.anim.SetTrigger("Show");
        TopTip.Show(Language.GetText("UI.FreeSpins.Max"));
    }
}
