/*
 * Swaps materials on the bag renderers found under the second child. ChangeMaterial gives the i-th
 * bag the material at the i-th index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurpriseMoney : MonoBehaviour
{
    public Material[] materials;

    Renderer[] bags;

    void Awake()
    {
        Transform bagParent = transform.GetChild(1);
        int childCount = bagParent.childCount;
        bags = new Renderer[childCount];
        for (int i = 0; i < childCount; i++)
        {
            bags[i] = bagParent.GetChild(i).GetComponent<Renderer>();
        }
    }

    /// <summary>
    /// Indices beyond the number of bags are ignored. An out-of-range index logs an error and
    /// stops, and the bags before it keep their new materials.
    /// </summary>
    public void ChangeMaterial(params int[] indexs)
    {
        for (int i = 0; i < indexs.Length; i++)
        {
            if (i >= bags.Length)
                return;
            if (indexs[i] >= materials.Length || indexs[i] < 0)
            {
                Debug.LogError("Material index is out of range");
                return;
            }
            bags[i].material = materials[indexs[i]];
        }
    }
}
