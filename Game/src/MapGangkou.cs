using System.Collections;
using UnityEngine;

/// <summary>
/// A harbour on the map, showing the model of the player's ship at its level.
/// </summary>
public class MapGangkou : MonoBehaviour
{
    public GameObject[] ships;

    public void SetLevel(int level)
    {
        for (int i = 0; i < ships.Length; i++)
            ships[i].SetActive(i == level - 1);
    }

    public IEnumerator LevelUp(int islandNo, int shipLevel, float seconds)
    {
        yield return BigMapSlideControl.instance.ShipLevelUpEffect(transform);
        yield return new WaitForSeconds(seconds);
        SetLevel(shipLevel);
    }
}
