using System.Collections;
using UnityEngine;

/// <summary>
/// The road markers across the map; marker i leads to island i + 1.
/// </summary>
public class LuBiaosRoot : MonoBehaviour
{
    public GameObject[] LuBiaoS;
    public float buildTime = 0.5f;

    // Builds the road to the island.
    public IEnumerator BuidRoad(int islandId)
    {
        LuBiaoS[islandId - 1].SetActive(true);
        yield return new WaitForSeconds(buildTime);
    }
}
