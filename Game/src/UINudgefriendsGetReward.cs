/*
 * Builds the reward panel's tip rows on start. It loads the row prefab asynchronously, creates one
 * row per localized tip string under Content and gives UIGroupAppear the items in order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class UINudgefriendsGetReward : MonoBehaviour {
	
	IEnumerator Start()
	{
		
		ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/UI/UI_FB_Reward_Item");
		yield return request;
		
		var item = request.asset as GameObject;
		
		string[] _des = Language.GetArray("UI.Nudgefriends.reward.tips");
		
		var container = transform.FindChild("Content");
		
		var ht  = new Hashtable();
		GameObject obj = null;
		
		var group = GetComponent<UIGroupAppear>();
		// Slot 0 holds the heading text, slots 1 to n the tip rows and the last slot the OK
		// button, so three tips give five items.
		group.items = new GameObject[_des.Length + 2];
		group.items[0] = transform.FindChild("Content/Text").gameObject;
		
		
		for(int i = 0,l = _des.Length;i < l;i ++)
		{
			obj = Instantiate(item);
			
			obj.name = i.ToString();
			
			ht["text"] = _des[i];
			
			obj.BroadcastMessage("updateData", ht);
			
			obj.transform.SetParent(container, false);
			
			group.items[i + 1] = obj;
		}
		
		group.items[group.items.Length - 1] = transform.FindChild("OK").gameObject;
	}
	
}
