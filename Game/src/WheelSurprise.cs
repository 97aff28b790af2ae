/*
 * Plays a surprise reward after repeated wheel wins. GetMoney counts each win amount. When the
 * same amount in (0, 5000] comes up three times, it asks the server for the surprise, waits for
 * the wheel to stop, plays the mascot, smoke and chest sequence, and then applies the money and
 * energy from the reply. Initialize must finish first, because all of this reads the static
 * instance and the prefabs it loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WheelSurprise : MonoBehaviour
{
	/// <summary>
	/// A fixed amount sent in the request's money field.
	/// </summary>
	private const int MONEY = 100000;

	[SerializeField]
	private float duration = 6f;

	[SerializeField]
	private float mascotDelay = 1.5f;

	[SerializeField]
	private float mascotGap = 1.5f;

	[SerializeField]
	private float boxDelay = 1.5f;

	private WheelRotate _wheelRotate;
	/// <summary>
	/// Looked up on first use and then cached.
	/// </summary>
	private WheelRotate wheelRotate
	{
		get
		{
			if (_wheelRotate == null)
			{
				_wheelRotate = FindObjectOfType<WheelRotate>();
			}
			return _wheelRotate;
		}
	}

	private static WheelSurprise surprise;

	/// <summary>
	/// Maps a win amount to the number of times it has been seen since the last clear.
	/// </summary>
	private static Dictionary<int, int> dict = new Dictionary<int, int>();

	private static GameObject mascotSad, mascotHappy;
	private static GameObject smoke;
	private static GameObject box;


	public static IEnumerator Initialize()
{
	ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/UI/UI_Surprise_WorldSpace");
	yield return request;
	
	surprise = UnityEngine.Object.Instantiate(request.asset as GameObject).GetComponent<WheelSurprise>();
	
	request = Resources.LoadAsync<GameObject>("Prefabs/Common/Boom");
	yield return request;
	smoke = request.asset as GameObject;
	request = Resources.LoadAsync<GameObject>("Prefabs/Common/RewardMoney");
	yield return request;
	box = request.asset as GameObject;
	
	request = Resources.LoadAsync<GameObject>("Prefabs/Surprise/ZhangYu_Part01");
	yield return request;
	mascotSad = request.asset as GameObject;
	request = Resources.LoadAsync<GameObject>("Prefabs/Surprise/ZhangYu_Part02");
	yield return request;
	mascotHappy = request.asset as GameObject;
}

public void InitData()
{
	dict.Clear();
}

public static void GetMoney()
{
	// 通过转盘能得到的钱范围在(0, 5000]
	int gainMoney = (int)(Global.userData.__money - Global.userData.money);
	// The win is __money minus money. Any win outside (0, 5000] clears every count, so counting
	// starts over.
	if (gainMoney > 5000 || gainMoney <= 0) { dict.Clear(); return; }
	
	// 如果该分值不存在于字典集合中 则添加进去并计数为1
	if (!dict.ContainsKey(gainMoney))
	{
		dict.Add(gainMoney, 1);
	}
	else
	{
		// 如果已经存在 且次数 + 1 大于或者等于3 发送请求
		dict[gainMoney] += 1;
		if (dict[gainMoney] >= 3)
		{
			dict[gainMoney] = 0;
			CoroutineProxy.Start(surprise.AskSurprise());
		}
	}
}

private IEnumerator AskSurprise()
{
	WWWForm form = new WWWForm();
	form.AddField("money", MONEY);
	HTTPOperation httpOperation = HTTP.Submit("surpriseForZp/get/", form);
	yield return httpOperation;
	
	LitJson.JsonData json = httpOperation.GetJsonData();
	// A non-zero ret ends the coroutine with no effect and no reward update.
	if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0) yield break;

	// Waits for the wheel to finish spinning so the effect plays after it.
	while (!wheelRotate.isFinish)
	{
		yield return 0;
	}

	yield return PlayEffect();
	
	json = json["data"];
	// Money is set only after the effect has played. The energy event is raised only when the
	// returned value differs from the current energy.
	Global.userData.money = JsonUtils.GetLong(json, "money", 0L);
	int newTili = JsonUtils.GetInt(json, "tili", 0);
	if (newTili != Global.wheelData.energy)
		EventCenter.Invoke("AddEnergy", Utils.Hash("energy", newTili));
}

public static IEnumerator PlayEffect()
{
	// The sequence runs: popup, sad mascot after mascotDelay, happy mascot after mascotGap, smoke
	// after boxDelay, chest 0.4 s later, and the cash sound 0.8 s after that. With the defaults
	// that comes to 5.7 s, so the wait until duration (6 s) adds 0.3 s before cleanup.
	float start = Time.time;

	Popup popUp = surprise.transform.GetChild(0).GetComponent<Popup>();
	CoroutineProxy.Start(popUp.Show(false));

	yield return new WaitForSeconds(surprise.mascotDelay);
	GameObject go = Instantiate(mascotSad);
	go.transform.SetParent(Global.camera.transform, false);

	yield return new WaitForSeconds(surprise.mascotGap);
	Destroy(go);

	go = Instantiate(mascotHappy);
	go.transform.SetParent(Global.camera.transform, false);

	yield return new WaitForSeconds(surprise.boxDelay);
	Destroy(go);
	GameObject goSmoke = Instantiate(smoke);

	yield return new WaitForSeconds(.4f);
	go = Instantiate(box);
	AudioPlayer.Play("ChestOut.mp3");

	yield return new WaitForSeconds(.8f);
	AudioPlayer.Play("PremiumCash.mp3");
	
	while (Time.time - start < surprise.duration)
	{
		yield return 0;
	}

	Destroy(go);
	Destroy(goSmoke);
	CoroutineProxy.Start(popUp.Hide(false));
}

}
