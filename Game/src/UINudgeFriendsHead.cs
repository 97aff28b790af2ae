/*
 * Switches the popup header between the Facebook-connect title and the spins title, keeping
 * exactly one of them active.
 */
using UnityEngine;

public class UINudgeFriendsHead : MonoBehaviour {
	
	public GameObject TitleFb;
	public GameObject TitleSpins;
	
	public void ShowFB()
	{
		TitleFb.SetActive(true);
		TitleSpins.SetActive(false);
	}
	
	public void ShowSpins()
	{
		TitleFb.SetActive(false);
		TitleSpins.SetActive(true);
	}
}
