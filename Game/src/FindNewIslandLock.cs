using System.Collections;
using UnityEngine;

/// <summary>
/// The lock over an island not yet reached; breaking it leaves the empty island model to hide.
/// </summary>
public class FindNewIslandLock : MonoBehaviour
{
    public GameObject lockModel;
    public GameObject emptyIslandMode;
    public float breakTime = 0.5f;

    public IEnumerator LockBreakAnim()
    {
        yield return new WaitForSeconds(breakTime);
        lockModel.SetActive(false);
    }
}
