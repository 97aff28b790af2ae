/*
 * Shows a popup when the "ExceedFriends" event fires. The prefab is loaded once into a static
 * instance. A coroutine then waits for a quiet moment, fills up to five friend rows from the JSON
 * array and animates the last filled row moving up while the others step down. canClose becomes
 * true only near the end of that animation. close and share then start the closing coroutine,
 * which hides the popup, fades the mask and calls Reset. Reset depends on dataCount and
 * _panelHeight, which the show pass stores.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using System.Collections;
using LitJson;

public class ExceedFriend : MonoBehaviour
{
	/// <summary>
	/// The loops assume exactly five row objects. The row at index dataCount - 1 is the one moved
	/// to a fixed position.
	/// </summary>
	public GameObject[] objs;  
	public Popup popUp;
	/// <summary>
	/// isAni is set when the popup starts showing and cleared in Reset. canClose is set by the
	/// final scale tween and cleared by close or share.
	/// </summary>
	public static bool isAni = false;
	public static bool canClose = false;

	static ExceedFriend mInstance = null;
	private int dataCount;
	private float _rowHeight = 126f;
	private float _panelHeight;
	private float second;

	/// <summary>
	/// Must be called once to register the handler. Each later event starts a new show on the same
	/// instance.
	/// </summary>
	public static void AddListener()
	{
		EventCenter.AddListener("ExceedFriends",OnExceed);
	}

	static void OnExceed(object args)
	{
		CoroutineProxy.Start(Exceed(args));
	}

	static IEnumerator Exceed(object args)
	{
		// The prefab is loaded and instantiated only the first time. Later events reuse that
		// instance.
		if (mInstance == null)
		{
			ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/UI/ExceedFriend");
			yield return request;
			
			mInstance = Instantiate(request.asset as GameObject).GetComponent<ExceedFriend>();

		}
		mInstance.StartCoroutine(mInstance.ExceedInternal(args));
	}

	protected IEnumerator ExceedInternal(object d)
	{
		// Waits until the game has been not busy and in play or island view for 1.5 s in a row,
		// and gives up without showing after 15 s. A busy frame pushes showTime to MaxValue. The
		// first free frame after that sets it to now + 1.5, so being free from t = 3 shows the
		// popup at t = 4.5 unless the game gets busy again.
		float maxWaitSeconds = 15f;
		float delay = 1.5f;
		float startTime = Time.time;
		float showTime = Time.time + delay;
		
		while (true)
		{
			if (Time.time - startTime > maxWaitSeconds) yield break;
			
			if (Global.busy || !Global.camera.isPlayOrIsland)
			{
				showTime = float.MaxValue;
			}
			else
			{
				showTime = Mathf.Min(showTime, Time.time + delay);
			}
			
			if (Time.time >= showTime) break;
			yield return 0;
		}

		isAni = true;
		popUp = transform.FindChild("Container").GetComponent<Popup>();
		popUp.gameObject.SetActive(true);
		CoroutineProxy.Start(popUp.Show(true));
		BackInfo info = new BackInfo(name);
		info.close = close;
		EventCenter.Invoke("WindowChange", info);
		JsonData data = (JsonData)d;
		dataCount = data.Count;
		
		RectTransform panel = transform.FindChild("Container").GetComponent<RectTransform>();
		// The panel loses one row height for each missing row: with 3 entries it shrinks by 2 *
		// 126 = 252. The original height is kept for Reset.
		Vector2 panelHeight = new Vector2(panel.sizeDelta.x, panel.sizeDelta.y - (5 - dataCount) * _rowHeight);
		_panelHeight = panel.sizeDelta.y;
		panel.sizeDelta = panelHeight;
		
		for (int i = 0, l = data.Count; i < l; i++)
		{
			// Expects a child named friend0, friend1 and so on for each entry in the array.
			Transform item = transform.FindChild(string.Format("Container/friend{0}", i));
			item.gameObject.SetActive(true);
			Text textRank = item.FindChild("RankText").GetComponent<Text>();
			Text textName = item.FindChild("name").GetComponent<Text>();
			textRank.text = JsonUtils.GetString(data[i], "rank", string.Empty);
			textName.text = JsonUtils.GetString(data[i], "name", string.Empty);
			item.BroadcastMessage("updateData", Utils.Hash("head", JsonUtils.GetString(data[i], "fbpic", string.Empty)));
		}
		
		for (int i = 0; i < 5; i++)
		{
			if (i < dataCount)
				objs[i].SetActive(true);
			else
				objs[i].SetActive(false);
		}

		yield return new WaitForSeconds(0.1f);
		Image mask = transform.FindChild("Mask").GetComponent<Image>();
		mask.gameObject.SetActive(true);
		Color maskAlpha = transform.FindChild("Mask").GetComponent<Image>().color;
		maskAlpha.a = 1f;
		// Fades the mask to full alpha over 0.5 s.
		HOTween.To(mask, 0.5f, new TweenParms().Prop("color", maskAlpha));

		// The slide time drops by 0.1 s for each missing row: 5 entries give 0.4 s and 3 entries
		// give 0.2 s.
		float slideTime = 0.4f - 0.1f * (5 - dataCount);
		Vector3 rotateTo = new Vector3(0, 0, 5);
		Vector3 rotateBack = new Vector3(0, 0, 0);
		for (int i = 0; i < 5; i++)
		{
			RectTransform rankOthers = objs[i].GetComponent<RectTransform>();
			// Every row before the moving one steps down one row height, with a short tilt that
			// starts 0.01 s early and a straighten 0.05 s later. With 5 entries, row 3 starts at
			// 0.4 + 0 + 0.1 = 0.5 s and row 0 at 0.4 + 0.3 + 0.1 = 0.8 s, so the row nearest the
			// moving one goes first. With 1 entry this loop is skipped, so dataCount - 1 is never
			// used as a divisor.
			if (i < dataCount - 1)
			{
				float delayTime = slideTime - slideTime * (i + 1) / (dataCount - 1);
				float delayTime2 = _rowHeight / ((dataCount - 1) * _rowHeight / slideTime);
				float _dst = rankOthers.anchoredPosition.y - _rowHeight;
				Vector2 _distance = new Vector2(-60, _dst );
				HOTween.To(rankOthers, 0.02f, new TweenParms().Prop("localEulerAngles", rotateTo).
				              Ease(EaseType.Linear).Delay(0.4f + delayTime + delayTime2 - 0.01f));
				HOTween.To(rankOthers, 0.12f, new TweenParms().Prop("localEulerAngles", rotateBack).
				              Ease(EaseType.Linear).Delay(0.45f + delayTime + delayTime2));
				HOTween.To(rankOthers, 0.18f, new TweenParms().Prop("anchoredPosition", _distance).
				              Ease(EaseType.Linear).Delay(0.4f + delayTime + delayTime2).
				              OnStart(() =>
				        {
					AudioPlayer.Play("ExceedFriends.mp3");
				}));
			}
		}
		
		// Two tween chains run in parallel on this row. One tilts it to 4, then -3, then spins it
		// to 360. The other grows it to 1.12, slides it to (-60, -175.8) over slideTime, pops it
		// to 1.16 and then shrinks it back to 1. The start of that last shrink plays the sound and
		// allows closing.
		RectTransform self = objs[dataCount - 1].GetComponent<RectTransform>();
		Vector2 distance = new Vector2(-60, -175.8f);
		Vector3 _scaleAdd = new Vector3(1.12f, 1.12f, 0);
		Vector3 _scaleSub = new Vector3(1f, 1f, 0);
		Vector3 _scaleAdd2 = new Vector3(1.16f, 1.16f, 0);
		Vector3 rotateSelf = new Vector3(0f, 0f, -3f);
		Vector3 rotate360 = new Vector3(0, 0, 360);
		Vector3 rotateTO = new Vector3(0, 0, 4);
		HOTween.To(self, 0.25f, new TweenParms().Prop("localEulerAngles", rotateTO).Ease(EaseType.EaseInCubic).Delay(0.1f).OnComplete(() =>
        {
			HOTween.To(self, slideTime, new TweenParms().Prop("localEulerAngles", rotateSelf).Ease(EaseType.Linear).OnComplete(() =>
	         {
				HOTween.To(self, 0.25f, new TweenParms().Prop("localEulerAngles", rotate360).Ease(EaseType.EaseInSine).Delay(0.1f));
			}));
	
		}));

			HOTween.To(self, 0.25f, new TweenParms().Prop("localScale", _scaleAdd).Delay(0.1f).Ease(EaseType.Linear).OnComplete(()=>{
				HOTween.To(self, slideTime, new TweenParms().Prop("anchoredPosition", distance).Ease(EaseType.EaseInSine).OnComplete(()=>{
					HOTween.To(self, 0.1f, new TweenParms().Prop("localScale", _scaleAdd2).Delay(0.1f).OnComplete(()=>{
						HOTween.To(self, 0.15f, new TweenParms().Prop("localScale", _scaleSub).Ease(EaseType.EaseInSine).OnStart(()=>{
							AudioPlayer.Play("InsetBoard.mp3");
							canClose = true;
						}));
					}));
				}));
				
			}));
	}

	/// <summary>
	/// close and share ignore calls until canClose is set, and they clear it first, so a second tap
	/// does nothing.
	/// </summary>
	public void close()
	{
		if (canClose)
		{
			canClose = false;
			CoroutineProxy.Start(Close());
		}
	}

	public void share()
	{
		if (canClose)
		{
			canClose = false;
			Share();
		}
	}
	
	/// <summary>
	/// The 1 s wait lets the popup hide and the 0.5 s mask fade finish before Reset moves the rows.
	/// </summary>
	IEnumerator Close()
	{
		StartCoroutine(popUp.Hide(true));
		BackInfo info = new BackInfo(name);
		info.isCleanList = true;
		EventCenter.Invoke("CloseWindow", info );
		Image mask = transform.FindChild("Mask").GetComponent<Image>();
		Color maskAlpha = transform.FindChild("Mask").GetComponent<Image>().color;
		maskAlpha.a = 0f;
		HOTween.To(mask, 0.5f, new TweenParms().Prop("color", maskAlpha).OnComplete(()=>{
				mask.gameObject.SetActive(false);}));
		yield return new WaitForSeconds(1f);
		Reset();
	}

	void Share()
	{
		// After share, the popup closes only when FBcallback runs.
		FacebookDelegate.Share("exceedFriend", FBcallback, null);
	}

	void FBcallback()
	{
		StartCoroutine(Close());
	}

	/// <summary>
	/// Puts back the stored panel height, moves each of the other rows up one row height, and moves
	/// the last filled row down by the height of all the others, for example 4 * 126 = 504 with 5
	/// entries.
	/// </summary>
	void Reset()
	{
		RectTransform panel = transform.FindChild("Container").GetComponent<RectTransform>();
		Vector2 panelHeight = new Vector2(panel.sizeDelta.x, _panelHeight);
		panel.sizeDelta = panelHeight;

		Vector2 resetIncrease = new Vector2(0, _rowHeight);
		Vector2 resetDecrease = new Vector2(0, _rowHeight * (dataCount - 1));
		for (int i = 0; i < dataCount - 1; i++)
		{
			objs[i].GetComponent<RectTransform>().anchoredPosition += resetIncrease;
		}
		objs[dataCount - 1].GetComponent<RectTransform>().anchoredPosition -= resetDecrease;
		isAni = false;
	}	
}
