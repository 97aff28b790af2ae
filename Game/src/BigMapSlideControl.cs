/*
 * Drives a world map whose islands sit around a rotating drum. A single clamped rotation value
 * turns the map transform; mouse or touch drags change it, snap coroutines pull it to an island,
 * or HOTween tweens it. Each change of that value also re-picks the sky texture blend and moves
 * three pooled harbour objects to the island in view and the next two. Start loads prefabs and
 * waits for the sky object, while InitIsland, started by another caller, loads island asset
 * bundles, builds one object per map slot with locked placeholders beyond the unlocked count, and
 * then sets isInitComplete. Island indices passed to the move methods are 1-based.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using System;
using UnityEngine.UI;

public class BigMapSlideControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake wins; MoveToIsLandSlowly tweens through it.
	/// </summary>
	public static BigMapSlideControl instance;

	public Transform				bigMap;

	/// <summary>
	/// When false, Update skips both input handling and sky blending.
	/// </summary>
	[HideInInspector]
	public bool						canMove = true;

	/// <summary>
	/// Chosen by platform in InitIsland; selects OnMouseSlide or OnTouchSlide.
	/// </summary>
	public ControlType				controlType;
	/// <summary>
	/// Smoothed drag speed. Its sign and size at release decide how many islands the map jumps, and
	/// any magnitude at or below minSlideDistance is forced to zero.
	/// </summary>
	private float					currentSpeed;
	private float					minSpeed;

	public GameObject				isLandRoot;
	private GameObject[]			isLands;
	public GameObject				shipPosition;	

	public LuBiaosRoot				LuBiaoSAndSenceSRoot;

	[SerializeField]
	private Texture[]				skyTextures;
	private GameObject				sky;
	public GameObject				background;
	private bool					needToDownLoadAssetbundle = true;

	private float					rotSpeedScalar = 1.0f;

	/// <summary>
	/// Base rotation of each island slot, filled by initIslandRotation; every snap target adds
	/// 0.015 to it.
	/// </summary>
	private float[]					islandPosition;

	private Material				skyMaterial;
	/// <summary>
	/// Index of the sky texture currently in _MainTex; starts at 1 to match the _EffectTex set by
	/// InitSkyTexture.
	/// </summary>
	private int						lastTextureIndex = 1;
	private bool					isInitSkyTexture;
	/// <summary>
	/// Set by SetSkyBlendTrigger and cleared by ChangeSky when a blend finishes.
	/// </summary>
	private bool					trigger;
	private float					fader;
	private int						mainTexIndex;

	/// <summary>
	/// Direction of the last rotation change, written only by the rotation setter.
	/// </summary>
	private bool					isForward = true;

	public bool						isInitComplete;
	private float					BlendSpeed = 3.0f;



	private GameObject				fishUI;
	private GameObject				friendUI;

	private GameObject				fishUIPrefab;
	private GameObject				friendUIPrefab;
	private GameObject				lockIslandPrefab;

	private GameObject				gangkouPrefab;
	private GameObject[]			gangkou;

	private GameObject				shipLevelUpEffectPrefab;
	private GameObject				shipLevelUpEffect;

	/// <summary>
	/// Local X angle of the first island; each next island adds perEulerAngles, so island 3 sits at
	/// -21 + 2 × 9.6154 ≈ -1.77 degrees.
	/// </summary>
	private float					startEulerAngles = -21f;
	private float					perEulerAngles = 9.6154f;
	private GameObject				findNewIslandLockIsland;

	/// <summary>
	/// Handle of the running snap coroutine, kept so a new drag can stop it.
	/// </summary>
	private Coroutine				MapSlideCoroutine;

	/// <summary>
	/// Guards MoveToIsLandQuikly against running twice; clearing it also ends a running snap loop.
	/// </summary>
	public bool						IsSliding;

	/// <summary>
	/// Cached 1-based island in view; -1 makes the next read or ShowIsland_FriendUIAndShips call
	/// recompute it.
	/// </summary>
	private int						currentIslandNum = -1;

	private float					mRotation;
	/// <summary>
	/// Drag speeds at or below this magnitude count as zero; maxSlideDistance caps the magnitude.
	/// </summary>
	private float					minSlideDistance = 10;

	private float					maxSlideDistance = 350;

	/// <summary>
	/// Clamp range applied by the rotation setter.
	/// </summary>
	private float					maxRotation = 0.38f;
	private float					minRotation = 0.009f;


	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartCoroutine(initPrefab());

		StartCoroutine(findSky());
		initIslandRotation();
	}

	void Update() 
	{
		// isLands is allocated at the start of LoadIslandAssetBunddle, so input is handled only
		// once InitIsland has begun loading.
		if (!canMove || Global.busy || isLands == null)
			return;
		MapSlide();

		ChangeSky();
	}

	private void MapSlide()
	{
		if (controlType == ControlType.mouseControl)
			OnMouseSlide();
		else if (controlType == ControlType.touchControl)
			OnTouchSlide();
	}

	private void OnMouseSlide()
	{
		if (Input.GetMouseButton(0))
		{
			// Blends the last speed halfway toward the vertical mouse movement per second, then
			// halves it: last 0, Mouse Y 2 at dt 0.02 gives Lerp(0, 100, 0.5) × 0.5 = 25.
			currentSpeed = Mathf.Lerp(currentSpeed, Input.GetAxis ("Mouse Y") / Time.deltaTime, (0.5f)) * 0.5f;

			if (Mathf.Abs(currentSpeed) <= minSlideDistance)
				currentSpeed = 0;

			if (Mathf.Abs(currentSpeed) > maxSlideDistance)
				currentSpeed = currentSpeed > 0 ? maxSlideDistance : -maxSlideDistance;

			// A new drag cancels any snap in progress; clearing IsSliding lets the next snap
			// start.
			if (MapSlideCoroutine != null)
			{
				IsSliding = false;
				CoroutineProxy.Stop(MapSlideCoroutine);
			}

			// Positive speed lowers rotation. At speed 200 and dt 0.016, rotation drops by 0.0032,
			// about an eighth of the 0.0267 spacing between islands.
			rotation -= Time.deltaTime * currentSpeed * rotSpeedScalar / 1000f;
		}
		else
		{
			// With no speed left on release, the map snaps back to the cached current island
			// unless it is already on its target or a snap is running.
			if (currentSpeed == 0)
			{
				if (!Mathf.Approximately(rotation, islandPosition[CurrentIslandNum - 1] + 0.015f) && !IsSliding)
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum));
				return;
			}
			else
			{
				// A flick moves three islands at magnitude 100 or more, two at 70 or more,
				// otherwise one. Negative speed raised rotation, so it raises the island number.
				// Out-of-range targets are clamped inside MoveToIsLandQuikly.
				if (Mathf.Abs(currentSpeed) >= 100)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 3 : -3)));
					currentSpeed = 0;
				}
				else if(Mathf.Abs(currentSpeed) >= 70)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 2 : -2)));
					currentSpeed = 0;
				}
				else if(Mathf.Abs(currentSpeed) >= minSlideDistance)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 1 : -1)));
					currentSpeed = 0;
				}
			}
		}
	}

	private void OnTouchSlide()
	{
		if (Input.touchCount > 0)
		{
			// A stationary finger keeps updating speed only while rotation sits at either clamp
			// limit; elsewhere a stationary touch changes nothing.
			if (((Input.GetTouch(0).phase == TouchPhase.Stationary) && rotation <= minRotation) || ((Input.GetTouch(0).phase == TouchPhase.Stationary) && rotation >= maxRotation))
			{
				// Same smoothing as the mouse path, scaled by 0.3 instead of 0.5.
				currentSpeed = Mathf.Lerp(currentSpeed, Input.GetAxis ("Mouse Y") / Time.deltaTime, (0.5f)) * 0.3f;

				if (Mathf.Abs(currentSpeed) <= minSlideDistance)
					currentSpeed = 0;

				if (Mathf.Abs(currentSpeed) > maxSlideDistance)
					currentSpeed = currentSpeed > 0 ? maxSlideDistance : -maxSlideDistance;

				if (MapSlideCoroutine != null)
				{
					IsSliding = false;
					CoroutineProxy.Stop(MapSlideCoroutine);
				}

				rotation -= Time.deltaTime * currentSpeed * rotSpeedScalar / 1000f;
			}
			else if ((Input.GetTouch(0).phase == TouchPhase.Moved))
			{
				currentSpeed = Mathf.Lerp(currentSpeed, Input.GetAxis ("Mouse Y") / Time.deltaTime, (0.5f)) * 0.3f;

				if (Mathf.Abs(currentSpeed) <= minSlideDistance)
					currentSpeed = 0;

				if (Mathf.Abs(currentSpeed) > maxSlideDistance)
					currentSpeed = currentSpeed > 0 ? maxSlideDistance : -maxSlideDistance;

				if (MapSlideCoroutine != null)
				{
					IsSliding = false;
					CoroutineProxy.Stop(MapSlideCoroutine);
				}

				rotation -= Time.deltaTime * currentSpeed * rotSpeedScalar / 1000f;
			}
		}
		else
		{
			// Release handling matches OnMouseSlide.
			if (currentSpeed == 0)
			{
				if (!Mathf.Approximately(rotation, islandPosition[CurrentIslandNum - 1] + 0.015f) && !IsSliding)
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum));
				return;
			}
			else
			{
				if (Mathf.Abs(currentSpeed) >= 100)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 3 : -3)));
					currentSpeed = 0;
				}
				else if(Mathf.Abs(currentSpeed) >= 70)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 2 : -2)));
					currentSpeed = 0;
				}
				else if(Mathf.Abs(currentSpeed) >= minSlideDistance)
				{
					MapSlideCoroutine = CoroutineProxy.Start(MoveToIsLandQuikly(CurrentIslandNum + (currentSpeed < 0 ? 1 : -1)));
					currentSpeed = 0;
				}
			}
		}
	}

	private void initPosForCloud()
	{
	}

	/***************************************************************/
	public IEnumerator InitIsland(ToMapType toMapType)
	{
		// On any other platform the serialized control type is kept.
		if (Utils.IsWebGL() || Utils.IsUnityEditor())
			controlType = ControlType.mouseControl;
		else if (Utils.IsAndroid() || Utils.IsIPhone())
			controlType = ControlType.touchControl;

		if (isLandRoot == null)
		{
			Debug.LogError("岛屿的父节点没有找到");
			yield break;
		}

		UICloud.instance.Loading.progressActive = false;

		// Ship config runs alongside bundle loading; it waits on its own for the harbour pool and
		// island children, and is only awaited once the islands are built.
		Coroutine C_ShipConfig = StartCoroutine(GetShipConfig());
		Coroutine C_LoadIslandAssetBunddle = CoroutineProxy.Start(LoadIslandAssetBunddle());

		yield return C_LoadIslandAssetBunddle;

		// Slots below MaxMapNum get the "Island" prefab from their own bundle, where islandAssets
		// is indexed from 1. The bundle is unloaded after instantiation. All other slots get the
		// locked placeholder, and every object is named with its 1-based number.
		for (int i = 0; i < MapModel.Instance.totalMap; i++)
		{
			GameObject landGO = null;
			if(i < MapModel.Instance.MaxMapNum )
			{
				string assetBundleName = AssetBundleManager.islandAssets[i + 1].mapAssetBundle;
				AssetBundle assetBundle = AssetBundleManager.GetLoaded(assetBundleName);
				AssetBundleRequest request = assetBundle.LoadAssetAsync<GameObject>("Island");
				yield return request;

				GameObject islandPrefab = request.asset as GameObject;
				landGO = GameObject.Instantiate(islandPrefab);
				landGO.name = (i + 1).ToString();
				AssetBundleManager.Unload(assetBundleName);
			}
			else 
			{
				landGO = GameObject.Instantiate(LockIslandPrefab);
				landGO.name = (i + 1).ToString();
			}

			// In FindNewIsland mode the newest unlocked island gets an extra locked placeholder,
			// which FindNewIslandBuildRoad later breaks open.
			if (toMapType == ToMapType.FindNewIsland)
			if (i == MapModel.Instance.MaxMapNum - 1)
			{
				findNewIslandLockIsland = GameObject.Instantiate(LockIslandPrefab);
				findNewIslandLockIsland.transform.SetParent(isLandRoot.transform, false);
			}

			landGO.transform.SetParent(isLandRoot.transform, false);
			isLands[i] = landGO;
		}

		for (int i = 0; i < MapModel.Instance.totalMap; i++) 
		{
			isLands [i].transform.localEulerAngles = Vector3.right * (startEulerAngles + perEulerAngles * i);
			if (findNewIslandLockIsland != null)
			{
				if (i == MapModel.Instance.MaxMapNum - 1)
				{
					findNewIslandLockIsland.transform.localEulerAngles = Vector3.right * (startEulerAngles + perEulerAngles * i);

					// The newest island stays hidden behind its placeholder until
					// FindNewIslandBuildRoad reveals it.
					isLands [i].SetActive(false);
				}
			}
		}

		yield return C_ShipConfig;

		// Road markers from the newest unlocked island onward are hidden.
		for (int i = MapModel.Instance.MaxMapNum - 1; i < LuBiaoSAndSenceSRoot.LuBiaoS.Length; i++)
		{
			LuBiaoSAndSenceSRoot.LuBiaoS[i].SetActive(false);
		}

		Resources.UnloadUnusedAssets();

		if(UICloud.instance.ShowLoading)
			UICloud.instance.ShowLoading = false;

		isInitComplete = true;	
	}

	private void initIslandRotation()
	{
		islandPosition = new float[MapModel.Instance.totalMap];
		for (int i = 0; i < islandPosition.Length; i++)
		{
			// Slot i sits at i/13 of 0.34710562, a spacing of about 0.0267. With the 0.015 offset,
			// targets for up to 14 slots stay under maxRotation 0.38.
			islandPosition [i] = i / 13.0f * 0.34710562f;
		}
	}

	public void MoveToIsLand(int index)
	{
		if (index < 1 || index > isLands.Length)
		{
			Debug.LogError("岛屿标号不对 : " + index);
			return;
		}
		// Unlike the coroutines, this jumps in a single step, still through the clamping setter.
		rotation = islandPosition[index - 1] + 0.015f;
	}

	public IEnumerator MoveToIsLandQuikly(int index)
	{
		if(IsSliding)
			yield break;

		IsSliding = true;

		// Out-of-range indices are clamped to the first or last island rather than rejected.
		if (index < 1)
			index = 1;
		else if (index > isLands.Length)
			index = isLands.Length;

		float Destination = islandPosition[index - 1] + 0.015f;
		float distance = 0.000047f;
		int Symbol = (Destination - rotation) > 0 ? 1 : -1;
		float damping = 0.05f;

		// The loop also ends early if a drag clears IsSliding.
		while (IsSliding)
		{
			if (Mathf.Abs(Destination - rotation) <= distance)
			{
				rotation = Destination;
				IsSliding = false;
				yield break;
			}

			// Each fixed step closes a growing fraction of the gap (5%, then 5.5%, 6% and so on),
			// so the approach speeds up instead of stalling. It ends within 0.000047 by setting
			// the exact target.
			rotation = Mathf.Lerp(rotation, Destination, damping);
			damping += 0.005f;

			yield return new WaitForFixedUpdate();
		}
	}


	/// <summary>
	/// 调整地图移动到某个岛屿 速度大小
	/// </summary>
	/// <returns>The to is land slowly.</returns>
	/// <param name="index">Index.</param>
	/// <param name="speedFactor">Speed factor.</param>
	public IEnumerator MoveToIsLandSlowly(int index, float speedFactor = 1f)
	{
		if (index < 1 || index > isLands.Length)
		{
			Debug.LogWarning("岛屿标号不对");
			yield break;
		}

		float Destination = islandPosition[index - 1] + 0.015f;
		float time = 0;
	
		// Duration grows with the unlocked count at 0.75 s per island beyond the first, so 5
		// unlocked islands give a 3 s ease-out. Global.locked is held for that time.
		if (speedFactor == 1)
		{
			if (!Mathf.Approximately(rotation, Destination))
			{
				Global.locked = true;
				
				time = 0.75f * (MapModel.Instance.MaxMapNum - 1);
				// HOTween drives the public Rotation property by name, so every tween step goes
				// through the clamping setter and its sky and harbour updates.
				HOTween.To(instance, time, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.EaseOutCubic));
				yield return new WaitForSeconds(time);

				Global.locked = false;
			}
		}
		else if (speedFactor == 0)
		{
			if (!Mathf.Approximately(rotation, Destination))
			{
				float LenthBetweenTwoIslands = islandPosition[1] - islandPosition[0];

				Global.locked = true;

				// Takes 0.5 s per island spacing of distance, so a target two spacings away takes
				// 1 s, linear.
				time = 0.5f * Mathf.Abs(Destination - rotation) / LenthBetweenTwoIslands;
				HOTween.To(instance, time, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.Linear));

				yield return new WaitForSeconds(time);

				Global.locked = false;
			}
		}
		else
		{
			// Any other factor tweens for 5 s, but the coroutine resumes after 3 s while the tween
			// still runs, and Global.locked is left alone.
			HOTween.To(instance, 5.0f, new TweenParms().Prop("Rotation", Destination).Ease(EaseType.Linear));

			yield return new WaitForSeconds(3f);
		}
	}

	private int GetCurrentIslandNumber()
	{
		// Inverts the slot spacing using 0.35: island 2's target 0.0417 gives 0.0417 / 0.35 × 13 ≈
		// 1.55, truncated to 1, plus 1 = 2.
		return (int)((rotation / 0.35f) * 13) + 1;
	}

	public int GetIsland_For_IntoMap(ToMapType toMapType = ToMapType.Normal)
	{
		switch (toMapType)
		{
		case ToMapType.Normal:
		default:
			// Returns the first island below islandId whose ship upgrade the player can afford, or
			// islandId if none. With islandId 4, if only island 3's cost is affordable, the result
			// is 3.
			if (MapModel.Instance == null)
				return Global.islandData.islandId;
			int i = 1;
			for (; i < Global.islandData.islandId; i++)
			{
				if (Global.userData.money >= MapModel.Instance.GetMoneyForUpgradeShip(i))
					break;
			}
			return i;
		case ToMapType.FindNewIsland:
			return Global.islandData.islandId - 1;
		}
	}

	/// <summary>
	/// 初始化 好友UI信息同时放置港口
	/// </summary>
	private void ShowIsland_FriendUIAndShips()
	{
		// Called on every rotation change, so it returns early unless the island in view changed
		// and the data it needs exists.
		if (currentIslandNum == GetCurrentIslandNumber() || isLandRoot == null || isLandRoot.transform.childCount <= 0 || MapModel.Instance.IslandInfos == null || GetCurrentIslandNumber() > MapModel.Instance.totalMap)
			return;
		if (friendUIPrefab == null)
		{
			Debug.LogError("好友UI预设没找到，快找Orin");
			return;
		}

		currentIslandNum = GetCurrentIslandNumber();

		if (currentIslandNum > 0 && currentIslandNum <= MapModel.Instance.MaxMapNum)
		if (gangkou != null && gangkou.Length > 0)
		{
			// Puts the three pooled harbours on the current island's ship slot and the next two,
			// stopping at the last unlocked island. shipPosition children are indexed from 0 by
			// island.
			for (int i = 0; i < 3; i++)
			{
				if (currentIslandNum + i > MapModel.Instance.MaxMapNum)
					break;
				Transform gangkouTe = shipPosition.transform.GetChild(currentIslandNum - 1 + i);

				if (gangkouTe == null)
				{
					Debug.LogWarning("can not find Map-shipPosition's children , call tumbleweed please!");
					continue;
				}

				// Anything already on the slot is detached, and its local transform reset, before
				// the pooled harbour takes its place.
				if (gangkouTe.childCount > 0)
				{
					Transform[] BackUpShipContainer = new Transform[gangkouTe.childCount];
					for (int _re = 0; _re < BackUpShipContainer.Length; _re++)
					{
						BackUpShipContainer[_re] = gangkouTe.GetChild(_re);
					}
					gangkouTe.DetachChildren();
					for (int _re = 0; _re < BackUpShipContainer.Length; _re++)
					{
						BackUpShipContainer[_re].localPosition = Vector3.zero;
						BackUpShipContainer[_re].localEulerAngles = Vector3.zero;
						BackUpShipContainer[_re].localScale = Vector3.one;
					}
				}
				if (gangkou[i] == null)
					continue;
				
				gangkou[i].transform.SetParent(shipPosition.transform.GetChild(currentIslandNum - 1 + i));
				gangkou[i].transform.localPosition = Vector3.zero;
				gangkou[i].transform.localEulerAngles = Vector3.zero;
				gangkou[i].transform.localScale = Vector3.one;
				// Harbour i shows the level of island currentIslandNum + i.
				gangkou[i].GetComponent<MapGangkou>().SetLevel(MapModel.Instance.IslandInfos[currentIslandNum - 1 + i].CurrentlLevel);
			}
		}

		// Friend UI is filled only for islands beyond the unlocked count, anchored to that
		// island's first child.
		if (currentIslandNum > MapModel.Instance.MaxMapNum)
		{
			StartCoroutine(friendUI.GetComponent<FriendForMap>().initfriendData(MapModel.Instance.IslandInfos[currentIslandNum - 1].Friends, isLands[GetCurrentIslandNumber() - 1].transform.GetChild(0)));
		}
	}
	

	private float rotation
	{
		get { return mRotation; }
		set 
		{
			// Equal values return here, so none of the side effects run.
			if (mRotation == value)
				return;
			isForward = mRotation < value;
			mRotation = value;

			if (mRotation < minRotation)
				mRotation = minRotation;
			if (mRotation > maxRotation)
				mRotation = maxRotation;

			// Sky and harbour updates run after clamping, so they see the clamped value.
			SetSkyBlendTrigger();
			ShowIsland_FriendUIAndShips();

			if (bigMap != null)
			{
				// Rotation 0.1 gives 8 + 360 × 0.9 = 332 degrees, so growing rotation turns the
				// map backward around X.
				bigMap.localEulerAngles = new Vector3(Mathf.Lerp(8f, 368f, 1f - mRotation), 0, 0);
			}
		}
	}

	/// <summary>
	/// Public name that HOTween tweens as "Rotation".
	/// </summary>
	public float Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}

	public int CurrentIslandNum
	{
		get 
		{ 
			// Computed lazily once; after that only ShowIsland_FriendUIAndShips refreshes it.
			if (currentIslandNum == -1)
				currentIslandNum = GetCurrentIslandNumber();
			return currentIslandNum; 
		}
	}
	public GameObject LockIslandPrefab
	{
		get
		{
			if (lockIslandPrefab == null)
				lockIslandPrefab = Resources.Load<GameObject>("Prefabs/Map/LockIsland3D");
			return lockIslandPrefab;
		}
	}
	public Transform SeaAreaForNewbieGuide
	{
		// Valid only after initPrefab has created the harbour pool.
		get { return gangkou[0].transform; }
	}

	private void SetSkyBlendTrigger()
	{
		// One sky texture per 0.1 of rotation, so 0.25 gives index 2. Indices past the array,
		// repeats of lastTextureIndex and calls before the sky is ready set no trigger.
		mainTexIndex = (int)(rotation / 0.1f);
		if (mainTexIndex < skyTextures.Length && sky != null && skyMaterial != null && isInitSkyTexture && lastTextureIndex != mainTexIndex)
		{
			trigger = true;
		}
	}

	private void InitSkyTexture()
	{
		skyMaterial.SetTexture("_MainTex", skyTextures[0]);
		skyMaterial.SetTexture("_EffectTex", skyTextures[1]);

		isInitSkyTexture = true;
	}

	private void ChangeSky()
	{
		if (trigger && isInitSkyTexture)
		{
			if (skyMaterial.GetTexture("_EffectTex") != skyTextures[mainTexIndex])
			{
				skyMaterial.SetTexture("_EffectTex", skyTextures[mainTexIndex]);
			}

			// At BlendSpeed 3 a blend lasts about a third of a second; _Percent sets the mix
			// between _MainTex and _EffectTex.
			fader += Time.deltaTime * BlendSpeed;

			skyMaterial.SetFloat("_Percent", fader);

			// At full blend the effect texture becomes the main one and the percent returns to 0,
			// so the visible sky does not jump.
			if (fader >= 1)
			{
				fader = 0;
				trigger = false;

				lastTextureIndex = mainTexIndex;
				skyMaterial.SetFloat("_Percent", fader);
				skyMaterial.SetTexture("_MainTex", skyMaterial.GetTexture("_EffectTex"));
				skyMaterial.SetTexture("_EffectTex", skyTextures[mainTexIndex]);
			}
		}
	}

	private IEnumerator findSky()
	{
		while(true)
		{
			// Polls every 0.1 s; until the object appears, skyMaterial stays null and no blend is
			// triggered.
			sky = GameObject.Find("Sky_Mod_001");
			if (sky != null)
			{
				break;
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		yield return 0;

		skyMaterial = Utils.GetSharedMaterial(sky.GetComponent<MeshRenderer>());
		InitSkyTexture();
	}

	private IEnumerator initPrefab()
	{
		// Loads one after another, polling each frame: friend UI, then the level-up effect
		// (instantiated hidden), then the harbour prefab.
		ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/Map/FriendForMap");
		while (!request.isDone)
		{
			yield return 0;
		}

		friendUIPrefab = request.asset as GameObject;
		friendUI = GameObject.Instantiate(friendUIPrefab);

		request = Resources.LoadAsync<GameObject>("Prefabs/Map/Chuan_shengji");
		while (!request.isDone)
		{
			yield return 0;
		}

		shipLevelUpEffectPrefab = request.asset as GameObject;
		shipLevelUpEffect = GameObject.Instantiate(shipLevelUpEffectPrefab);
		shipLevelUpEffect.SetActive(false);

		request = Resources.LoadAsync<GameObject>("Prefabs/Map/gangkou");
		while (!request.isDone)
		{
			yield return 0;
		}

		gangkouPrefab = request.asset as GameObject;
		// GetShipConfig waits for this array; ShowIsland_FriendUIAndShips moves these three
		// objects between islands.
		gangkou = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			gangkou [i] = GameObject.Instantiate(gangkouPrefab);
			gangkou [i].name = "gangkou " + i;
		}
	}

	public IEnumerator ShipLevelUpEffect(Transform parent)
	{
		shipLevelUpEffect.SetActive(false);

		// Attaches to the given transform's parent at scale 1000/170 ≈ 5.88; it is turned off
		// first, so each call re-enables it in the new place.
		shipLevelUpEffect.transform.SetParent(parent.parent);
		shipLevelUpEffect.transform.localPosition = Vector3.zero;
		shipLevelUpEffect.transform.localEulerAngles = Vector3.zero;
		shipLevelUpEffect.transform.localScale = Vector3.one * (1000f / 170f);
		shipLevelUpEffect.SetActive(true);

		yield return 0;
	}

	public IEnumerator GetShipConfig()
	{
		// Fish counts refresh only when island infos exist.
		if (MapModel.Instance.IslandInfos != null)
			yield return MapFishCount.instance.UpdateFishNumPerDay();

		while (gangkou == null || isLandRoot.transform.childCount == 0)
			yield return 0;
		
		// Resetting the cache defeats the unchanged-island check, so harbours and friend UI are
		// placed even if the view has not moved.
		currentIslandNum = -1;

		ShowIsland_FriendUIAndShips();
	}


	public Coroutine SetShipModelLevel(int islandNo, int shipLevel, float seconds)
	{
		// islandNo is used directly as the shipPosition child index, and the slot's first child
		// must carry MapGangkou.
		return StartCoroutine(shipPosition.transform.GetChild(islandNo).GetChild(0).GetComponent<MapGangkou>().LevelUp(islandNo, shipLevel, seconds));
	}

	private void GetFishDailyOutput()
	{
	}

	void OnDestroy()
	{
		// Destroys the objects that initPrefab instantiated.
		if (friendUI != null)
			Destroy(friendUI);
		if(gangkou != null && gangkou.Length > 0)
		{
			for (int i = gangkou.Length; i > 0; i--)
				Destroy(gangkou[i - 1]);
		}
		if (shipLevelUpEffect != null)
			Destroy (shipLevelUpEffect);
	}

	public IEnumerator FindNewIslandBuildRoad()
	{
		// Not awaited; factor 0.18 takes the 5 s linear path, running alongside the road building.
		StartCoroutine(MoveToIsLandSlowly(Global.islandData.islandId, 0.18f));

		yield return LuBiaoSAndSenceSRoot.BuidRoad(Global.islandData.islandId);

		yield return new WaitForSeconds(1f);

		// Hides the real island while the placeholder plays its lock-break animation, then shows
		// it and hides the placeholder a second later. findNewIslandLockIsland exists only if
		// InitIsland ran in FindNewIsland mode.
		isLands [MapModel.Instance.MaxMapNum - 1].SetActive(false);

		FindNewIslandLock lockAnim = findNewIslandLockIsland.GetComponent<FindNewIslandLock>();

		yield return lockAnim.LockBreakAnim();

		yield return new WaitForSeconds(0.1f);
		lockAnim.emptyIslandMode.SetActive(false);

		isLands [MapModel.Instance.MaxMapNum - 1].SetActive(true);
		yield return new WaitForSeconds(1f);
		findNewIslandLockIsland.SetActive(false);
	}

	public IEnumerator LoadIslandAssetBunddle()
	{
		Dictionary<string, AssetBundleOperation> assetBundleOperations = new Dictionary<string, AssetBundleOperation>();
		// Allocating isLands here is what lets Update start handling input.
		isLands = new GameObject[MapModel.Instance.totalMap];

		bool needDownloading = false;

		// Requests only unlocked islands' bundles that are not already loaded; needDownloading
		// records whether any of them reports needing a download.
		for (int i = 0; i < MapModel.Instance.MaxMapNum; i++)
		{
			string assetBundleName = AssetBundleManager.islandAssets[i + 1].mapAssetBundle;
			if (AssetBundleManager.GetLoaded(assetBundleName) == null)
			{
				needDownloading = needDownloading || AssetBundleManager.NeedDownload(assetBundleName);
				assetBundleOperations.Add(assetBundleName, AssetBundleManager.Load(assetBundleName));
			}
		}
	
		if(assetBundleOperations.Count > 0)
		{
			float progress = 0;

			while(true)
			{
				int i = 0;
				float totalProgress = 0;
				string reloadKey = null;

				foreach(KeyValuePair<string, AssetBundleOperation> keyValue in assetBundleOperations)
				{
					i ++;

					// A finished operation with an error stops the scan. After 3 s that bundle is
					// unloaded and requested again, so a bundle that keeps failing keeps retrying.
					if(keyValue.Value.isDone && !string.IsNullOrEmpty(keyValue.Value.error))
					{
						reloadKey = keyValue.Key;
						break;
					}

					totalProgress += keyValue.Value.progress;
				}

				if(!string.IsNullOrEmpty(reloadKey))//Error Reload
				{
					yield return new WaitForSeconds(3);
					AssetBundleManager.Unload(assetBundleOperations[reloadKey].assetBundleName);
					assetBundleOperations[reloadKey] = AssetBundleManager.Load(assetBundleOperations[reloadKey].assetBundleName);
				}
				else
				{
					// Progress is the average over operations, so two at 1.0 and 0.5 give 0.75;
					// the loop ends at 1.0.
					progress = i > 0 ? totalProgress / i : 0;

					if(progress >= 1.0f)
						break;

	                // The loading bar appears only when a download is needed and the cloud
	                // animation has finished playing.
	                if(needDownloading && UICloud.instance.isPlayingComplete())
					{

						if(!UICloud.instance.ShowLoading)
							UICloud.instance.ShowLoading = true;

						if(!UICloud.instance.Loading.progressActive)
							UICloud.instance.Loading.progressActive = true;
						
						UICloud.instance.Loading.progress = progress;
					}
					yield return 0;
				}
			}
		}

		assetBundleOperations.Clear();
	}
}
