/*
 * Runs the friend-recall popup. Static Show or Init creates the prefab, Awake resets per-popup
 * state and connects the virtual list to pooled rows, and Start or Show fetches the recall list
 * from the server. Update watches the static isShow flag to play the popup in or out, and each
 * raised refreshUpdate starts Route, which fades to the panel that fits the current state. Nudge
 * sends Facebook requests for the ticked friends in batches, and each answer removes those friends
 * and reports them. Most state is static and survives the instance until OnLogout clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine.UI;
using Holoville.HOTween;
using UnityEngine.Events;

public class UINudgeFriends : MonoBehaviour
{
	private const int facebookDialogCount = 50;//fb request_dialog_count 50一次
	
    /// <summary>
    /// Mirrors the Select All checkbox. It is cleared when any row is unticked and set again once
    /// every entry in friendsSelectedList is true.
    /// </summary>
    private bool selectAllOn = true;
	
	/// <summary>
	/// Requested visibility. Show and Hide only set this flag, and Update acts when it differs from
	/// currentShow, the state last applied.
	/// </summary>
	public static bool isShow;
	private static bool currentShow;
	/// <summary>
	/// Asks Update to run Route once more while the popup is shown. Update clears it when it starts
	/// the coroutine.
	/// </summary>
	private static bool refreshUpdate;
	/// <summary>
	/// When set, Route calls Nudge by itself once the friend list panel is up.
	/// </summary>
	private static bool mNudgeImmediate;
	
	public GameObject _connectFB;
	public GameObject _friendNudge;
	public GameObject _friendNudgedAll;
	public GameObject _getReward;
	public UINudgeFriendsHead _head;
	
	public GameObject _mask;
	
	public GameObject _friendNudgeItem;
	public CanvasGroup _canvasGroup;
	public RectTransform _container;
	public VirtualList virtualList;
	
	private GameObject _currentShowObject;
	
	private ObjectPool _itemPool;
	
	/// <summary>
	/// 激活的friend列表
	/// </summary>
	public static ArrayList friendsSelectedList;
	
	/// <summary>
	/// Friends still to recall, in server order. Entry i matches entry i of friendsSelectedList and
	/// the virtual list row named i. After a fetch it is the same instance as list, so removals
	/// show in both.
	/// </summary>
	private static List<NudgeData> currentFriends;
	
	private static List<NudgeData> list;

	/// <summary>
	/// Energy amounts read from the server's callR and backR tili fields. Awake sets 10 and 5 until
	/// a fetch replaces them.
	/// </summary>
	private static int callReward;
	private static int backReward;

	/// <summary>
	/// True after a successful fetch, so Show does not fetch again. OnLogout and Awake clear it.
	/// </summary>
	private static bool hasRequestList = false;
	
	private RectTransform _wrapperRectT;
	
	private static GameObject _root;
	
	/// <summary>
	/// 被召回的firend UID
	/// </summary>
	private string[] NudgeUID;
	
	/// <summary>
	/// Set by Nudge when its selected count equals the friend count. EditorInvite then sends flag
	/// 1.
	/// </summary>
	private static bool allNudgeUnity = false;
	/// <summary>
	/// 是否消耗
	/// </summary>
	private static bool isRewarded = false;
	private static bool allNudgeFB = false;
	/// <summary>
	/// 点开的时候是否去拉fb列表
	/// </summary>
	private static bool isFriendsInited = false;
	
	private static int currentCount;
	/// <summary>
	/// Sent as the flag field with every recall report. It becomes 1 once the friend list is empty.
	/// </summary>
	private static int flag=0;
	
	/// <summary>
	/// Starts true and stays true until InitStatu runs. While it is true, Route shows the mask and
	/// canNudgeFriends is false.
	/// </summary>
	private static bool requesting = true;
	
	static UnityAction _onClose;
	
	/// <summary>
	/// Set by Init when energy is 5 or less. Show then records _hasOpened.
	/// </summary>
	public static bool isNoTiliTrigger = false;
	static bool _hasOpened = false;

	RectTransform wrapperRectT { // 中间队伍列表框
		get {
			if(_wrapperRectT == null) {
				_wrapperRectT = transform.FindChild("Container/Wrapper").GetComponent<RectTransform>();
			}
			return _wrapperRectT;
		}
	}
	
	/// <summary>
	/// True only when no reward was taken, no request is pending and at least one friend is left to
	/// recall.
	/// </summary>
	public static bool canNudgeFriends {
		get {
			return (!isRewarded)&&(!requesting)&&(currentFriends!=null) && (currentFriends.Count != 0);
		}
	}

	public static bool HasOpened
	{
		get{
			return _hasOpened;
		}
	}

	/// <summary>
	/// 给予体力的数组
	/// </summary>
	/// <value>The list.</value>
	static List<NudgeData> List {
		get
		{
			// Built on first read, so after ResetData sets it to null, the next read yields a
			// fresh empty list and callers never get null.
			if (list == null)
			{
				list = new List<NudgeData>();
			}
			return list;
		}
		set
		{
			list = value;
		}
	}
	
	/// <summary>
	/// Clears the shared static state on logout so the next account starts with no list, no
	/// selection and a new fetch. It unsubscribes itself, and the next Awake subscribes again.
	/// </summary>
	static void OnLogout(object o)
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		isShow = false;
		currentShow = false;
		
		_root = null;
		friendsSelectedList = null;
		currentFriends = null;
		requesting = true;
		isFriendsInited = false;
		UINudgeFriends.isNoTiliTrigger = false;
		hasRequestList = false;
		
	} 
	
	
	public static void Init()
	{
		isNoTiliTrigger = Global.wheelData.energy <= 5;
		if (_root == null)
		{
			Initialize();
		}
	}
	
	/// <summary>
	/// Loads and instantiates the popup prefab, then marks it shown. The instance's Update then
	/// starts the show animation.
	/// </summary>
	public static void Initialize()
	{
		GameObject _prefab = Resources.Load<GameObject>("Prefabs/UI/UI_FriendsNudge");
		_root = UnityEngine.Object.Instantiate(_prefab);
		_root.name = "UI_FriendsNudge";
		Show();
	}
	
	/// <summary>
	/// Hides all panels, resets per-popup flags and reward amounts to defaults, and connects the
	/// virtual list callbacks. An existing selection list is kept.
	/// </summary>
	private void Awake()
	{
		EventCenter.AddListener("Logout", OnLogout);
		_connectFB.SetActive(false);
		_friendNudge.SetActive(false);
		_friendNudgedAll.SetActive(false);
		_getReward.SetActive(false);
		_mask.SetActive(false);
		
		isShow = false;
		currentShow = false;
		
		hasRequestList = false;
		NudgeUID = null;
		allNudgeUnity = false;
		allNudgeFB = false;
		isRewarded = false;
		callReward = 10;
		backReward = 5;
		flag = 0;
		
		if (friendsSelectedList==null)
		{
			friendsSelectedList = new ArrayList();
		}
		
		if (_itemPool == null) {
			// The pool is sized to one Facebook dialog batch of 50 rows.
			_itemPool = new ObjectPool(_friendNudgeItem, facebookDialogCount);
		}
		
		GameObject _container = transform.FindChild("Container").gameObject;
		popup = _container.GetComponent<Popup>();
		
		virtualList.releaseItem = ReleaseItem;
		virtualList.requestItem = RequestItem;
	}
	
	
	/// <summary>
	/// Builds the row for index from a pooled object. The row gets the friend name, a fixed +10
	/// energy label and its checkbox state. It is named after its index, which clickDelegate later
	/// parses back. Returns null past the end of the list.
	/// </summary>
	Transform RequestItem (int index)
	{
		if (currentFriends.Count > index)
		{
			Hashtable ht = new Hashtable();
			GameObject go = _itemPool.Retrive ();
			ht["energy"] = "+10";
			try
			{
				ht["name"] = currentFriends[index].name;
			}
			catch(InvalidOperationException e)
			{
				Debug.LogError(e.StackTrace);
				Debug.LogError("Json:" + index +currentFriends[index].name);
			}
			ht["selected_display"] = ((bool)friendsSelectedList[index]);
			go.name = index.ToString ();
			go.BroadcastMessage("updateData", ht);
			return go.transform;
		}
		return null;
	}
	
	/// <summary>
	/// Returns the row to the pool for reuse.
	/// </summary>
	void ReleaseItem (Transform item, int index)
	{
		_itemPool.Recycle (item.gameObject);
	}
	
	//初始化FB的UI
	IEnumerator Route() {
		// waiting to quene to load
		while (!popup.gameObject.activeSelf) {
			yield return 0;
		}

		// Panel priority is: rewarded, then everyone recalled, then request pending or no list
		// yet, then the friend list; an empty list shows that every friend is back. Guests always
		// get the connect panel.
		GameObject currentShowObject = null;
		if (!Global.isGuest) {
			_head.ShowSpins();
			if (isRewarded) {
				currentShowObject = _friendNudgedAll;
			} else if(allNudgeFB) {
				currentShowObject = _getReward;
			}else if(requesting || currentFriends == null){
				currentShowObject = _mask;
			} else if(currentFriends.Count > 0) {
				currentShowObject = _friendNudge;
			} else {
				currentShowObject = _friendNudgedAll;
			}
		} else {
			_head.ShowFB();
			currentShowObject = _connectFB;
		}
		//fix crash
		Tweener t = null;
		// Fades the old panel out over 0.25 s before switching. Kill first stops any fade still
		// running on the same CanvasGroup, so two tweens never drive alpha at once.
		if (_currentShowObject != currentShowObject && _currentShowObject != null) {
			HOTween.Kill(_canvasGroup);
			t = HOTween.To(_canvasGroup, 0.25f, new TweenParms().Prop("alpha", 0));
			while(!t.isComplete) { yield return 0; }
			t = null;
			_currentShowObject.SetActive(false);
		}
		
		// Only a switch from one panel to another fades back in. The first panel shown appears at
		// once.
		bool animation = _currentShowObject != null && _currentShowObject != currentShowObject;
		currentShowObject.SetActive(true);
		
		if (currentShowObject == _friendNudge)
		{
			// Empties the list and ticks every friend before the 0.6 s wait. Setting itemCount
			// afterwards makes the virtual list request rows through RequestItem.
			virtualList.ClearList();
			ResetSelectStatus ();
			yield return new WaitForSeconds(0.6f);
			virtualList.itemCount = currentFriends.Count;
			virtualList.deactiveRelease = true;	
			_friendNudge.BroadcastMessage("updateData", Utils.Hash("selected_display", true));
		}

		_currentShowObject = currentShowObject;
		if(animation && _canvasGroup.alpha!=1)
		{
			t = HOTween.To(_canvasGroup, 0.25f, new TweenParms().Prop("alpha", 1));
		}

		// For an immediate nudge, waits for the fade-in plus 0.8 s with Global.locked set, then
		// sends the requests.
		if( mNudgeImmediate && _currentShowObject == _friendNudge )
		{
			Global.locked = true; 
			if( t != null )
			{
				while(!t.isComplete) { yield return 0; }
			}
			yield return new WaitForSeconds(0.8f);
			Global.locked = false;
			this.Nudge();
		}
	}
	
	void Start()
	{
		if(!Global.isGuest) 
		{
			// Non-guests fetch the list once per login, because isFriendsInited stays true until
			// OnLogout.
			if(!isFriendsInited)
			{
				Debug.Log("[UINudgFriends] loading friends data");
				isFriendsInited = true;

				Debug.Log("+++++++++++++========== 在初始化的时候拉取了数据");
				ResetData ();
				RequestFriendsList ();
				InitStatu();
			}
		} else {
			_mask.SetActive(false);
			_connectFB.SetActive(true);
		}
	}

	/// <summary>
	/// Creates the popup when needed and flags it to show, leaving the work to the instance's
	/// Update. A second call while the popup is open just reruns Route with the new callback and
	/// immediate flag.
	/// </summary>
	public static void Show(UnityAction onClose = null, bool NudgeImmediate = false)
	{
		// Unity's null check is also true for a destroyed object, so after _Hide destroys the
		// popup this builds a new one.
		if (_root == null)
		{
			Initialize();
		}
		// faild to initialize
		if (_root == null)
		{
			return;
		}

		// 如果没有登陆过服务器，就是在重头拉
		if(!hasRequestList)
		{
			ResetData();
			RequestFriendsList();
			Debug.Log("+++++++++++++ 我在show 的时候拉取了数据");
		}

		isShow = true;
		refreshUpdate = true;
		mNudgeImmediate = NudgeImmediate;
		_onClose = onClose;
		if(isNoTiliTrigger)
		{
			_hasOpened = true;
		}
		EventCenter.Invoke("UpdateNoticeNum");
	}
	
	/// <summary>
	/// Only flags the popup as hidden. Update then runs _Hide.
	/// </summary>
	public void Hide()
	{
		isShow = false;
	}
	
	void Destroy()
	{
		Destroy(gameObject);
	}
	
	void Update()
	{
		// Acts only on a change of isShow, so repeated Show or Hide calls start a single
		// animation.
		if (isShow != currentShow)
		{
			currentShow = isShow;
			if (currentShow)
			{
				_Show();
			}
			else
			{
				StartCoroutine(_Hide());
			}
		}
		
		if (refreshUpdate && currentShow)
		{
			refreshUpdate = false;
			StartCoroutine(Route());
		}
	}
	
	/// <summary>
	/// Plays the popup in and registers it as a window, with OnBtnBackHide as its back action.
	/// </summary>
	void _Show()
	{
		StartCoroutine(popup.Show());

		BackInfo info = new BackInfo(this.name);
		info.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", info);
	}
	
	void OnBtnBackHide()
	{
		Hide();
	}
	
	public IEnumerator _Hide()
	{
		// Clears the refresh and immediate flags first so Update starts no Route during the close.
		// It then waits for the hide animation, destroys the popup and runs the close callback.
		refreshUpdate = false;
		mNudgeImmediate = false;
		isShow = false;
		BackInfo info = new BackInfo(this.name);
		EventCenter.Invoke("CloseWindow", info);
		
		yield return popup.Hide();
		
		Destroy();
		if (_onClose != null)
		{
			_onClose();
		}
	}
	
	
	
	//----------------------------------- Common -------------------------------------//
	
	private void ResetSelectStatus() {
		if (currentFriends == null || friendsSelectedList == null)
		{
			return;
		}
		//当点开界面的时候，全部设为有标记的。
		for (int i = 0,max = currentFriends.Count; i < max; i++) {
			// Grows the list so index i exists. Entries past the friend count keep their old
			// values. Example: 3 entries and 5 friends give 5 entries, all true.
			if (friendsSelectedList.Count < i + 1)
			{
				friendsSelectedList.Add(true);
			}
			else
			{
				friendsSelectedList[i] = true;
			}
		}
		selectAllOn = true;
	}
	
	/// <summary>
	/// 更新列表
	/// </summary>
	/// <param name="ids">Identifiers.</param>
	/// <param name="idType">0:siteuid,1:uid</param>
	void UpdateFriendsList(ArrayList ids,int idType)
	{
		// Turns the ids into strings, then removes the matching friend from currentFriends for
		// each id. Matching uses siteuid for idType 0 and uid otherwise, and at most one friend is
		// removed per id.
		object[] tmpArr = ids.ToArray();
		string[] siteuids = new string[tmpArr.Length];
		
		for (int i=0; i<siteuids.Length; i++)
		{
			siteuids[i] = tmpArr[i].ToString();
		}

		// One slot per id. For siteuids, slot i gets the uid of the friend removed for id i, and
		// an id with no match leaves its slot null.
		NudgeUID = new string[ids.Count];
		//统计我召回的数量,以及去除已经召回过的胖友
		if(idType == 0)
		{	//From siteuid
			for (int i=0,max=ids.Count; i<max; i++ ) 
			{
				// The break right after Remove keeps the cached maxnum from reading past the
				// shortened list.
				for (int x=0,maxnum=currentFriends.Count; x<maxnum;x++ ) 
				{
					if (siteuids[i] == currentFriends[x].siteuid)
					{
						NudgeUID[i] = currentFriends[x].uid;
						currentFriends.Remove(currentFriends[x]);
						break;
					}
				}
			}
		}
		else
		{	//CallBack(UID)
			for (int i=0,max=ids.Count; i<max; i++ ) 
			{
				for (int x=0,maxnum=currentFriends.Count; x<maxnum;x++ ) 
				{
					if (siteuids[i] == currentFriends[x].uid)
					{						
						currentFriends.Remove(currentFriends[x]);
						break;
					}
				}
			}
		}
		
		// With nobody left, later reports carry flag 1 and Route shows the reward panel.
		if (currentFriends.Count == 0)
		{
			flag = 1;
			allNudgeFB = true;
		}
		
		// Ticks every remaining friend again, since the removals shifted the indexes.
		ResetSelectStatus ();
	}
	 
	private void InitStatu()
	{
		// Ends the waiting state: ticks all friends, hides the mask, clears requesting and asks
		// for a Route. Returns early when the mask reference is gone.
		if(this.gameObject==null || _mask == null)
		{
			return;
		}
		
		ResetSelectStatus ();
		
		_mask.SetActive(false);
		requesting = false;
		refreshUpdate = true;
	}
	
	public void clickDelegate(Hashtable ht)
	{
		// Handles only type friendsUI_Nudge. A non-empty param overrides targetName.
		if ( ht.ContainsKey("type") && ht.ContainsKey("targetName") )
		{
			string type = (string)ht["type"];
			string targetName = (string)ht["targetName"];
			
			if ( ht.ContainsKey("param") && ((string)ht["param"]).Length > 0 )
			{
				targetName = (string)ht["param"];
			}
			GameObject _icon = (GameObject)ht["target"];
			Hashtable table = new Hashtable();
			if (type == "friendsUI_Nudge")
			{
				switch (targetName)
				{
				case "SelectAll":
				{
					// Toggles all rows and every selection entry at once.
					this.selectAllOn = !this.selectAllOn;
					table["selected_display"] = this.selectAllOn;
					this.BroadcastMessage("updateData",table);
					//arrList index from 0
					for (int i=0,max=friendsSelectedList.Count; i<max; i++ )
					{
						friendsSelectedList[i] = selectAllOn;
					}
				}
					break;
				case "friendsItem":
				{
					// The new state is the opposite of the row's Checked image. The row's name is
					// its list index.
					bool isSelect  = !_icon.transform.FindChild("CheckBox/Checked").GetComponent<Image>().enabled;
					
					table["selected_display"] = isSelect;
					
					friendsSelectedList[Convert.ToInt32(_icon.name)] = isSelect;

					if (!isSelect)
					{
						this.selectAllOn = false;
					}
					else
					{
						bool allSelected = true;
						for (int i=0,max=friendsSelectedList.Count; i<max; i++ )
						{
							if (!((bool)friendsSelectedList[i]))
							{
								allSelected = false;
								break;
							}
						}
						this.selectAllOn = allSelected;
					}

					_icon.BroadcastMessage("updateData",table);
					// Refreshes the Select All checkbox with the recomputed value.
					_friendNudge.transform.FindChild("Content/Wrapper/SelectAll").BroadcastMessage("updateData",Utils.Hash("selected_display",this.selectAllOn));
					
				}
					break;
				default:
					break;
				}
			}
		}
	}
	
	//绑定FB账号接口
	public void ConnectFB(){
		EventCenter.Invoke("BindAccount",1);
		
	}
	
	/// <summary>
	/// Closes the popup from the reward panel.
	/// </summary>
	public void GetReward()
	{
		this.Hide();
	}
	
	public void Nudge()
	{
		// Walks the ticked friends in list order and sends one Facebook request per batch of up to
		// 50 siteuids. Example: 120 ticked friends give requests of 50, 50 and 20, made at i = 0,
		// 50 and 100.
		string toUIDs = string.Empty;
		//	选中的Siteids
		ArrayList SiteUids = new ArrayList();
		
		Queue<string> Toids = new Queue<string>();
		string[] _nudgeUIDArray = null;		
		
		string toSiteid = string.Empty;
		string toUID = string.Empty;
		
		int _selected = 0;
		
		for (int i = 0, max = Mathf.Min(friendsSelectedList.Count, currentFriends.Count); i < max; i ++) {
			if (((bool) friendsSelectedList[i])) {
				_selected ++;
				toUID = currentFriends[i].uid;
				toSiteid = currentFriends[i].siteuid;
				SiteUids.Add(toSiteid);
				
				if (toUIDs.Length==0) {
					toUIDs +=toUID;
				} else {
					toUIDs = toUIDs + "," + toUID;
				}
				
				// Each full group of 50 comma-joined uids is queued and the counter restarts, so
				// _selected ends with only the last partial group's count.
				if (_selected >= facebookDialogCount) {
					Toids.Enqueue(toUIDs);
					toUIDs = string.Empty;
					_selected = 0;
				}
			}
		}

		if (_selected == currentFriends.Count)
		{
			allNudgeUnity = true;
		}

		// Holds every selected siteuid across all batches; each batch of facebookDialogCount gets
		// its own invite below.
		_nudgeUIDArray = (String[])SiteUids.ToArray(typeof(String));
		if (toUIDs.Length > 0) {
			Toids.Enqueue(toUIDs);
		}
		
		if (Toids.Count>0)
		{
			// Reset before sending so this round's answers add up from zero.
			totalInviteNum = 0;
			//invite app Request
			for (int i = 0; i < _nudgeUIDArray.Length; i += facebookDialogCount)
			{
				FacebookInvite(_nudgeUIDArray.Skip(i).Take(facebookDialogCount).ToArray());
			}
		}
	}
	
	//Invite
	
	void FacebookInvite(string[] toSiteUID) {
		// Each answer that parses as JSON and names recipients removes those friends, reports
		// their uids and adds them to totalInviteNum. A positive total reruns Route to show what
		// is left.
		FacebookDelegate.AppRequest(FBRequestType.Nudge, toSiteUID,
		                            (string result, IEnumerable<string> resultTo, string requestID) => {
            JsonData jsonData = null;
            int inviteNum = 0;
            if (!String.IsNullOrEmpty(result))
            {
                try
                {
                    jsonData = JsonMapper.ToObject(result);
                }
                catch(Exception e)
                {
                    Debug.LogError(e.StackTrace);
                    Debug.LogError("Facebook invite result error:" + result);
                }

            }
			// A failed parse leaves jsonData null, so nothing is removed or reported. On success
			// the siteuids the request went to (resultTo) are reported.
			if (jsonData != null && resultTo != null)
			{
				ArrayList reportList = new ArrayList();
                foreach(var s in resultTo) 
				{
					reportList.Add(s);
					inviteNum ++;
				}
				if(inviteNum >0 )
				{
					UpdateFriendsList(reportList, 0);
					CallBack(NudgeUID);
				}
				totalInviteNum += inviteNum;
			 } 
			
			if(totalInviteNum > 0) {

				StartCoroutine(Route());
				totalInviteNum = 0;
			}
		}
		);
	}
	
	/// <summary>
	/// Posts one target and the flag to the callBack endpoint without reading the answer.
	/// </summary>
	void ReportInvite(string target,int flag)
	{
        Debug.Log("[UINudgFriends] ReportInvite");
        WWWForm wf = new WWWForm ();
		wf.AddField("fuid", target);
		wf.AddField("flag",flag);
		HTTP.Submit("userfriend/callBack", wf, null);
	}
	
	void EditorInvite(Queue<string> toIds) {
		
		// Takes one comma-joined uid group from the queue and removes those friends by uid. It
		// reports them with flag 1 when every friend was ticked and reruns Route without waiting
		// for the answer.
		string[] toIdsArray = toIds.Dequeue ().Split (new char[]{','}); 
		
		string _uIds = string.Empty;
		
		ArrayList reportList = new ArrayList();
		
		for (int j=0,max=toIdsArray.Length;j<max;j++) {
			//组合成uID的String
			if(j == 0)
			{
				_uIds = toIdsArray[j];
			}
			else
			{
				_uIds = _uIds + "," + toIdsArray[j];
			}
		}
		
		for (int j=0,max=toIdsArray.Length;j<max;j++) 
		{
			reportList.Add(toIdsArray[j]);
		}
		
		if (allNudgeUnity) 
		{
			flag = 1;
		}
		
		UpdateFriendsList(reportList, 1);
		
		WWWForm wf = new WWWForm ();
		wf.AddField("fuid", _uIds);
		wf.AddField("flag",flag);
		HTTP.Submit("userfriend/callback", wf, (Data) => {
			int result = JsonUtils.GetInt(Data, "ret", int.MinValue);
			if(result == 0) {
				Data = JsonUtils.GetJson(Data, "data");
				// A boolean or number in data ends handling here. Only an object marks the reward
				// taken and updates the user properties.
				if (Data.IsBoolean || Data.IsInt) {
					return;
				}
				isRewarded = true;
				Fivethings.ChangeStatus("NudgeWithFriends");
				UserProperty.Update(Data, UserPropertyType.Default);

			} else {
				NetUtils.BadNetwork();
			}
		});

		StartCoroutine(Route());
	}
	
	/// <summary>
	/// 如果登陆了，获取数据
	/// </summary>
	public static void RequestFriendsList() {
		// Fetches the recall list and reward amounts. Both Start and Show can call it.
		HTTP.Submit("callBackAction/getCallBackList", null, (Data) =>
		           {
			        if(JsonUtils.GetInt(Data,"ret", int.MinValue) == 0) {
				        JsonData[] rankJsonDatas = JsonUtils.GetArray(Data, "data");
				        // Each answer fills a new list, so overlapping fetches (Show and Start
				        // both fetch) do not duplicate friends.
				        ResetData();
				        foreach (JsonData rankJsonData in rankJsonDatas)
				        {
					        List.Add(new NudgeData (rankJsonData));
				        }

				        currentFriends = List;
				
				        if(currentFriends == null) 
				        {
					        Fivethings.ChangeStatus("NudgeWithFriends");
				        }
				
				        // A missing callR or backR tili value becomes 0.
				        JsonData reward = JsonUtils.GetJson(Data,"reward");
				        JsonData Awards = JsonUtils.GetJson(reward, "callR");
                        callReward = JsonUtils.GetInt(Awards, "tili", 0);
            
                        Awards = JsonUtils.GetJson(reward,"backR");
                        backReward = JsonUtils.GetInt (Awards, "tili", 0);
				
				        hasRequestList = true;
				        // An open popup shows the list once it is in.
				        refreshUpdate = true;
			        }
			        else {
				        //errors
				        if (JsonUtils.GetInt(Data,"ret", int.MinValue) != 0 && isShow)
				        {
					        NetUtils.BadNetwork();
				        }

			        }
		}
		);
		
	}
	
	public void CallBack(string[] UID)
	{
		// Joins the uids with commas, so a, b and c become "a,b,c", then posts them with the
		// current flag.
		string _uID = string.Empty;
		
		for(int i=0,max=UID.Length;i<max;i++)	
		{
			if(i == 0)
			{
				_uID = UID[i];
			}
			else
			{
				_uID = _uID + "," + UID[i];
			}
		}
		
		WWWForm wf = new WWWForm ();
		wf.AddField("fuid", _uID);
		wf.AddField("flag",flag);
		HTTP.Submit("userfriend/callback", wf, (Data) => {
			int result = JsonUtils.GetInt(Data, "ret", int.MinValue);
			// On ret 0, an object in data marks the reward taken, so Route then shows the done
			// panel and canNudgeFriends turns false. Any other ret shows the network error.
			if(result== 0) {
				Data = JsonUtils.GetJson(Data, "data");
				if (Data.IsBoolean || Data.IsInt) {
					return;
				}
				isRewarded = true;
				Fivethings.ChangeStatus("NudgeWithFriends");
				UserProperty.Update(Data, UserPropertyType.Default);

			} else {
				NetUtils.BadNetwork();
			}
		});
	}


	public static void ResetData() {
		// The List getter then makes a new list. currentFriends keeps the old instance until the
		// next fetch assigns it.
		List = null;
	}


	private Popup popup;
	
	/// <summary>
	/// Recipients counted over one Nudge round's Facebook answers.
	/// </summary>
	int totalInviteNum;

}
/// <summary>
/// One recallable friend as read from the server, with empty strings for missing fields.
/// </summary>
class NudgeData{
	public string uid;
	public string name;
	public string siteuid;
	
	public NudgeData(JsonData data)
	{
		uid = JsonUtils.GetString (data, "uid",string.Empty);
		name = JsonUtils.GetString (data, "name",string.Empty);
		siteuid = JsonUtils.GetString (data, "siteuid",string.Empty);
	}
}
