/*
 * Turns eight Inspector-assigned objects, three CaiDai and five Yanhua, on together with
 * FindCashking and off together with NoFindCashking.
 */
using UnityEngine;

public class CashkingEffectProperty : MonoBehaviour
{
    public GameObject CaiDai1;
    public GameObject CaiDai2;
    public GameObject CaiDai3;
    public GameObject Yanhua1;
    public GameObject Yanhua2;
    public GameObject Yanhua3;
    public GameObject Yanhua4;
    public GameObject Yanhua5;
    /// <summary>
    /// No field is null-checked, so all eight must be assigned; an unassigned one throws and leaves
    /// the objects after it unchanged.
    /// </summary>
    public void NoFindCashking()
    {
        CaiDai1.SetActive(false);
        CaiDai2.SetActive(false);
        CaiDai3.SetActive(false);
        Yanhua1.SetActive(false);
        Yanhua2.SetActive(false);
        Yanhua3.SetActive(false);
        Yanhua4.SetActive(false);
        Yanhua5.SetActive(false);
    }

    public void FindCashking()
    {
        CaiDai1.SetActive(true);
        CaiDai2.SetActive(true);
        CaiDai3.SetActive(true);
        Yanhua1.SetActive(true);
        Yanhua2.SetActive(true);
        Yanhua3.SetActive(true);
        Yanhua4.SetActive(true);
        Yanhua5.SetActive(true);
    }
}
