/*
 * Moves itself under the given parent, then fills the head slots in order, one per friend. Slots
 * beyond the friend count are hidden, and friends beyond the slot count are never shown. Each
 * visible head gets the friend's name and a picture chosen from cur_pic or fbpic.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The heads of the friends living on an island, shown over it.
/// </summary>
public class FriendForMap : MonoBehaviour
{
    public GameObject[] heads;

    public IEnumerator initfriendData(JsonData friends, Transform parent)
    {
        transform.SetParent(parent, false);
        JsonData[] list = JsonUtils.ToArray(friends);
        for (int i = 0; i < heads.Length; i++)
        {
            heads[i].SetActive(i < list.Length);
            if (i >= list.Length)
                continue;
            int curPic = JsonUtils.GetInt(list[i], "cur_pic");
            heads[i].GetComponentInChildren<Text>().text = JsonUtils.GetString(list[i], "name", string.Empty);
            // A positive cur_pic such as 3 selects "head/3". A zero or missing cur_pic falls back
            // to the fbpic string.
            heads[i].BroadcastMessage("updateData", Utils.Hash("head", curPic > 0 ? "head/" + curPic : JsonUtils.GetString(list[i], "fbpic", string.Empty)));
        }
        // The coroutine never waits, so all its work happens in its first step.
        yield break;
    }
}
