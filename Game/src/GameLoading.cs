/*
 * Keeps this loading object shown or hidden to match the "LoadingActive" event, starting from
 * Global.loadingActive. The event argument must be a bool, and the listener stays registered while
 * the object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameLoading : MonoBehaviour
{
	public static int activeTimes = 0;
	void Awake()
	{
		EventCenter.AddListener("LoadingActive", OnLoadingActive);
		gameObject.SetActive(Global.loadingActive);
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("LoadingActive", OnLoadingActive);
	}

	private void OnLoadingActive(object args)
	{
		bool active = (bool)args;
		gameObject.SetActive(active);
	}
}
