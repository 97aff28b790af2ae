using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player what another player did: who, to which building, and what it cost.
/// </summary>
public class UIInform : MonoBehaviour
{
    static UIInform mInstance;
    public Popup popUp;
    public Text text;
    // Shown when the other player is wanted.
    public GameObject wanted;

    public static IEnumerator Show(HandleType type, string name, List<int> petIds, bool isWanted, string building, int money = 0)
    {
        if (mInstance == null)
        {
            mInstance = Utils.LoadUI<UIInform>("Prefabs/UI/UIInform");
        }
        mInstance.text.text = string.Format(Language.GetText("UI.Inform." + type), name, building, money, petIds == null ? 0 : petIds.Count);
        mInstance.wanted.SetActive(isWanted);
        yield return mInstance.popUp.Show();
    }
}
