/*
 * Keeps effect objects alive across scene loads. Initialize builds the pools and the single
 * inactive instances from the inspector prefabs and publishes them through static fields. It must
 * run before any caller reads those statics, because they are null until then.
 */
using UnityEngine;

public class Effects : MonoBehaviour
{
    public static ObjectPool defendBombPool;
    public static ObjectPool fireworksPool;
    public static ObjectPool buttonDisappearPool;
    public static ObjectPool buildingDamagePool;
    public static ObjectPool buildingBombPool;
    public static GameObject buildingLevelUp;
    public static GameObject splash;
    public static GameObject coinEffect;
    public GameObject buildingDamagePrefab;
    public GameObject buildingBombPrefab;
    public GameObject buildingLevelUpPrefab;
    public GameObject defendBombPrefab;
    public GameObject fireworksPrefab;
    public GameObject buttonDisappearPrefab;
    public GameObject splashPrefab;
    public GameObject coinEffectPrefab;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Initialize()
    {
        // The damage and fireworks pools get larger numbers than the other three pools, which all
        // pass 1.
        buildingDamagePool = new ObjectPool(buildingDamagePrefab, 10, false, 5, true);
        buildingBombPool = new ObjectPool(buildingBombPrefab, 1, false, 1, true);
        defendBombPool = new ObjectPool(defendBombPrefab, 1, false, 1, true);
        fireworksPool = new ObjectPool(fireworksPrefab, 8, false, 4, true);
        buttonDisappearPool = new ObjectPool(buttonDisappearPrefab, 1, false, 1, true);
        // The level-up, splash and coin effects are single instances parented to this object and
        // left inactive. They share its DontDestroyOnLoad lifetime and are switched on by whoever
        // uses them.
        buildingLevelUp = Instantiate(buildingLevelUpPrefab);
        buildingLevelUp.transform.SetParent(transform, false);
        buildingLevelUp.SetActive(false);
        splash = Instantiate(splashPrefab);
        splash.transform.SetParent(transform, false);
        splash.SetActive(false);
        coinEffect = Instantiate(coinEffectPrefab);
        coinEffect.transform.SetParent(transform, false);
        coinEffect.SetActive(false);
    }
}
