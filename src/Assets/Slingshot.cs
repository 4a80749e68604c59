/*
 * Drives a touch slingshot UI: a drag inside a small rect under the pouch pulls the wrapper back,
 * and release fires a bird whose landing point is tested against the dragon and the windbell's
 * gifts. Awake caches rest positions, Start derives the per-frame arc that LoadBird and Update use
 * to hop a new bird into the pouch, and UpdateBungee redraws the straps from the wrapper's offset.
 * Shot runs DOTween flight sequences and, for hits or outside the guide, RequestShot posts the
 * result. The `_shotDone`, `_loadedBird` and `_loadingBird` flags order these steps: a drag needs
 * a loaded bird, and RequestShot waits for the flight tween before playing rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;

public class Slingshot : MonoBehaviour
{
	/// <summary>
	/// Sentinel target id for the dragon, kept apart from gift ids, which run from 1 to 12.
	/// </summary>
	public const int HitDragon = 100;

	public RectTransform shotBase;
	public RectTransform wrapper;
	public RectTransform bird;
	public RectTransform shotBird;
	public RectTransform shotTrailer;
	public RectTransform shotSpace;

	public RectTransform wrapperLeft;
	public RectTransform wrapperRight;

	public RectTransform birdStart;
	public RectTransform bungeeLeft;
	public RectTransform bungeeRight;

	public RectTransform tieLeft;
	public RectTransform tieRight;

	public RectTransform woodGrainLeft;
	public RectTransform woodGrainRight;

	public BirdAnimation birdAnimation;
	public SkeletonGraphic shotBoom;

	public AngryBirdView view;
	public GameObject shotBirdPrefab;
	public GameObject shotBoomPrefab;

	/// <summary>
	/// Maximum pull distance in local units; drag offsets are clamped to it, and stretch ratios are
	/// offset divided by it.
	/// </summary>
	private float _circleRadius = 160f;
	/// <summary>
	/// Touches must start inside this local rect, x from -60 to 60 and y from -350 to -230, to
	/// begin a drag.
	/// </summary>
	private Rect _validTouchRect = new Rect(-60, -350f, 120f, 120f);
	private Rect _viewRect;
	/// <summary>
	/// A landing point inside this rect counts as hitting the windbell.
	/// </summary>
	private Rect _windbellRect = new Rect(-220f, -32f, 440f, 400f);

	private bool _loadedBird;
	private bool _loadingBird;
	private bool _shotDone;

	private int _birdFrameCount;
	private int _birdTotalFrame;
	private float _birdAccelerationY;
	private float _birdScaleSpeed;
	private float _birdRotationSpeed;
	private Vector2 _birdStartPosition;
	private Vector2 _birdInitSpeed;
	private Vector2 _birdSpeed;

	private Vector2 _resolution;
	private Vector2 _screenScale;
	private Vector2 _wrapperInitPosition;
	private Vector2 _birdInitPosition;

	private Vector2 shotDirection;

	private float _bungeeLeftInitY;
	private float _bungeeRightInitY;
	private float _tieLeftInitY;
	private float _tieRightInitY;
	private float _woodLeftInitY;
	private float _woodRightInitY;

	/// <summary>
	/// Drag state used as a flag: 0 when idle, 1 while a finger is pulling.
	/// </summary>
	private byte _draging;
	private float _giftSqrRadius;
	private float _dragonSqrRadius;

	private bool _touchEnabled = true;
	public bool touchEnabled
	{
		get
		{
			return _touchEnabled;
		}
		set
		{
			_touchEnabled = value;
		}
	}
	private void Awake()
	{
		// Radii are squared so hit tests can compare against SqrMagnitude without a square root.
		int num = DynamicConfig.GetInt(DynamicConfigKeys.SlingshotGiftRadius);
		_giftSqrRadius = (float)(num * num);
		int num2 = DynamicConfig.GetInt(DynamicConfigKeys.SlingshotDragonRadius);
		_dragonSqrRadius = (float)(num2 * num2);
		// Rest positions are cached before anything moves, because UpdateBungee, WrapperBack and
		// the drag math all measure from them.
		_wrapperInitPosition = wrapper.anchoredPosition;
		_birdInitPosition = bird.anchoredPosition;
		_bungeeLeftInitY = bungeeLeft.anchoredPosition.y;
		_bungeeRightInitY = bungeeRight.anchoredPosition.y;
		_tieLeftInitY = tieLeft.anchoredPosition.y;
		_tieRightInitY = tieRight.anchoredPosition.y;
		_woodLeftInitY = woodGrainLeft.anchoredPosition.y;
		_woodRightInitY = woodGrainRight.anchoredPosition.y;
		bird.gameObject.SetActive(false);
		shotBird.gameObject.SetActive(false);
		shotBoom.gameObject.SetActive(false);
	}
	private void Start()
	{
		_viewRect = (transform as RectTransform).rect;
		_resolution = Utils.GetResolution();
		// Ratio from screen pixels to this rect's units; for example, a 720x1280 rect on a
		// 1080x1920 screen gives 0.667 on both axes.
		_screenScale = new Vector2(_viewRect.width / _resolution.x, _viewRect.height / _resolution.y);
		FullScreenScaler componentInParent = GetComponentInParent<FullScreenScaler>();
		if (componentInParent != null && componentInParent.Scale != 1f)
		{
			_screenScale.Set(_screenScale.x / componentInParent.Scale, _screenScale.y / componentInParent.Scale);
		}
		// Frame-rate factor, 1 at 60 fps, so speed and acceleration stay expressed per frame at
		// other rates.
		float num = 60f / (float)Application.targetFrameRate;
		_birdStartPosition = wrapper.InverseTransformPoint(birdStart.position);
		_birdAccelerationY = -1.5f * Mathf.Pow(num, 2f);
		_birdInitSpeed = new Vector2(0f, 36f * num);
		float num2 = _birdInitPosition.y - _birdStartPosition.y;
		// Solves h = v*t + a*t*t/2 for the later root, the frame when the falling bird reaches the
		// pouch height. With v = 36, a = -1.5 and h = 0 this gives (-36 - 36) / -1.5 = 48 frames.
		_birdTotalFrame = Mathf.CeilToInt(((0f - Mathf.Sqrt(Mathf.Pow(_birdInitSpeed.y, 2f) + 2f * _birdAccelerationY * num2)) - _birdInitSpeed.y) / _birdAccelerationY);
		// Horizontal motion is linear, and over the arc the scale grows by 0.3, from LoadBird's
		// 0.7 to 1, while the bird turns one full circle.
		_birdInitSpeed.x = (_birdInitPosition.x - _birdStartPosition.x) / (float)_birdTotalFrame;
		_birdScaleSpeed = 0.3f / (float)_birdTotalFrame;
		_birdRotationSpeed = 360f / (float)_birdTotalFrame;
		UpdateBungee();
	}
	private void Update()
	{
		// Advances the loading arc one step per frame; on the last frame the bird snaps to its
		// exact rest pose, because the per-frame steps do not land precisely.
		if (_loadingBird && _birdFrameCount < _birdTotalFrame)
		{
			_birdFrameCount++;
			if (_birdFrameCount == _birdTotalFrame)
			{
				bird.anchoredPosition = _birdInitPosition;
				bird.localScale = Vector3.one;
				bird.localEulerAngles = Vector3.zero;
				// Dips the pouch 45 units as the bird lands; the bird only counts as loaded after
				// this dip and the springback start, so touches before then do nothing.
				wrapper.DOAnchorPosY(_wrapperInitPosition.y - 45f, 0.15f).SetEase(Ease.OutQuad).OnUpdate(UpdateBungee)
					.OnComplete(delegate
					{
						_loadedBird = true;
						_loadingBird = false;
						UpdateBungee();
						WrapperBack(false, 1.5f);
						birdAnimation.Rebound();
					});
			}
			else
			{
				bird.anchoredPosition += _birdSpeed;
				bird.localScale += _birdScaleSpeed * Vector3.one;
				bird.localEulerAngles += Vector3.forward * _birdRotationSpeed;
				_birdSpeed.y += _birdAccelerationY;
			}
		}
	}
	private void OnEnable()
	{
		// Clearing the drag flag on enable and disable stops a finger-up from firing a shot for a
		// drag that began before the toggle.
		_draging = 0;
		Lean.LeanTouch.OnFingerDown += OnFingerDown;
		Lean.LeanTouch.OnFingerDrag += OnFingerDrag;
		Lean.LeanTouch.OnFingerUp += OnFingerUp;
		EventCenter.AddListener("ShotBirdChanged", OnShotBirdChanged);
	}
	private void OnDisable()
	{
		_draging = 0;
		Lean.LeanTouch.OnFingerDown -= OnFingerDown;
		Lean.LeanTouch.OnFingerDrag -= OnFingerDrag;
		Lean.LeanTouch.OnFingerUp -= OnFingerUp;
		EventCenter.RemoveListener("ShotBirdChanged", OnShotBirdChanged);
	}
	private void ShotBirdZero()
	{
		// With no birds left, a tap offers a social share if one is available and a quick purchase
		// otherwise.
		if (MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("slingshotShare"))
		{
			MonoSingleton<SocialShareMgr>.Instance.Show("slingshotShare", null, true);
		}
		else
		{
			QuickBuyProp.Buy("snowBall", new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.slingshot));
		}
	}
	private void OnFingerDown(Lean.LeanFinger finger)
	{
		// Touches are ignored while input is off, during the gift guide, or while a popup is open.
		if (!touchEnabled || GuideMgr.Instance.IsGuideingById(GuideID.AngryBirdGift) || PopupMgr.Instance.PopupActive)
		{
			return;
		}
		view.friendHead.standBy = false;
		Vector2 vector = ScreenToLocalPoint(finger.ScreenPosition);
		if (_validTouchRect.Contains(vector))
		{
			if (view.data.ShotBirdCount <= 0)
			{
				ShotBirdZero();
				return;
			}
			if (!_loadedBird)
			{
				return;
			}
			// Stops any springback tween and resets the wrapper, so the drag starts from the rest
			// pose.
			DOTween.Kill(wrapper, false);
			wrapper.anchoredPosition = _wrapperInitPosition;
			wrapper.localEulerAngles = Vector3.zero;
			_draging = 1;
			view.windbell.PlayGiftsFear();
			if (view.data.guideLeftTimes > 0)
			{
				view.StopGuideDrag();
			}
		}
	}
	private void OnFingerDrag(Lean.LeanFinger finger)
	{
		if (_draging != 0)
		{
			Vector2 vector = ScreenToLocalPoint(finger.ScreenPosition);
			Vector2 vector2 = vector - _wrapperInitPosition;
			// Only downward pulls are allowed. A flat pull is clamped on x, and a diagonal one is
			// scaled onto the circle: (120, -160) has length 200 and becomes (96, -128). A
			// straight-down pull is already limited by the y clamp.
			vector2.y = Mathf.Clamp(vector2.y, 0f - _circleRadius, 0f);
			if (vector2.y == 0f)
			{
				vector2.x = Mathf.Clamp(vector2.x, 0f - _circleRadius, _circleRadius);
			}
			else if (vector2.x != 0f)
			{
				float num = vector2.sqrMagnitude;
				float num2 = _circleRadius * _circleRadius;
				if (num > num2)
				{
					vector2 *= _circleRadius / Mathf.Sqrt(num);
				}
			}
			UpdateWrapper(vector2);
			UpdateBungee();
		}
	}
	private void OnFingerUp(Lean.LeanFinger finger)
	{
		if (_draging == 0)
		{
			return;
		}
		_draging = 0;
		float num = Vector2.Distance(wrapper.anchoredPosition, _wrapperInitPosition);
		// Pull strength from 0 to 1; the springback sound plays only above 0.1.
		float num2 = num / _circleRadius;
		WrapperBack(num2 > 0.1f);
		if (CheckShotOrNot(num2))
		{
			Shot(num2);
			return;
		}
		view.windbell.PlayGiftsStandBy();
		view.friendHead.standBy = true;
	}
	private bool CheckShotOrNot(float pullScale)
	{
		// Pulls under a quarter of the radius never fire. With no gifts, the player sees a tip in
		// their own scene or a friend-head reaction elsewhere, and a friend's windbell also needs
		// canShot.
		if (pullScale < 0.25f)
		{
			return false;
		}
		if (!view.data.windbellData.HasGifts)
		{
			if (view.data.isSelfSecne)
			{
				TopTip.Show(ErrorCodeHelper.GetErrorMessage(128104, true), 2f, null);
			}
			else
			{
				view.friendHead.OnNoGift();
			}
			return false;
		}
		if (!view.data.isSelfSecne && !view.data.windbellData.canShot)
		{
			view.friendHead.OnCannotShot();
			return false;
		}
		return true;
	}
	private void Shot(float pullScale)
	{
		// shotSpace is placed at the pouch and rotated like the wrapper, so animating shotBird
		// along its local y sends it along the aim line.
		shotSpace.anchoredPosition = base.transform.InverseTransformPoint(bird.position);
		shotSpace.localEulerAngles = wrapper.localEulerAngles;
		shotBird.anchoredPosition = Vector2.zero;
		shotBird.localScale = Vector2.one;
		shotBird.gameObject.SetActive(true);
		shotTrailer.localScale = new Vector3(1f, 0.2f, 1f);
		bird.gameObject.SetActive(false);
		// Flight distance runs from 325 at the minimum 0.25 pull up to 760 at full pull. The
		// landing point lies opposite the pull: a straight-down pull lands num units straight
		// above the pouch.
		float num = 180f + pullScale * 580f;
		Vector2 hitPoint = shotSpace.anchoredPosition - shotDirection.normalized * num;
		// Rise and fall durations of the bird's flight; the hit tests query target positions with
		// their sum.
		float num2 = 0.48f;
		float num3 = 0.48f;
		bool hitWindbell = _windbellRect.Contains(hitPoint);
		int hitGiftId = -1;
		// The dragon is tested only when it is present and either the shot misses the windbell
		// rect or the dragon is in front of it. A dragon hit overrides a windbell hit.
		if (view.data.windbellData.isDragon && (!hitWindbell || view.dragon.isInFrontOfWindbell))
		{
			if (Vector2.SqrMagnitude(hitPoint - (Vector2)view.dragon.GetPosition(num2 + num3)) < _dragonSqrRadius)
			{
				hitGiftId = HitDragon;
			}
		}
		if (hitGiftId == HitDragon)
		{
			hitWindbell = false;
		}
		// A full miss gets a longer flight (0.6 + 0.72 s), a longer trailer fade, and shrinks to 0
		// instead of 0.5.
		bool flag = hitGiftId != HitDragon && !hitWindbell;
		if (flag)
		{
			num2 = 0.6f;
			num3 = 0.72f;
		}
		float num4 = (flag ? 0.24f : 0.24f);
		float num5 = (flag ? 0.36f : 0.24f);
		float num6 = (flag ? 0.5f : 0.7f);
		float num7 = (flag ? 0f : 0.5f);
		if (hitWindbell)
		{
			// Checks the 12 gift slots in order; the first active gift within the radius wins,
			// stored as a 1-based id.
			for (int i = 0; i < 12; i++)
			{
				if (!view.windbell.GetGiftActive(i))
				{
					continue;
				}
				Vector2 giftPosition = view.windbell.GetGiftPosition(i, num2 + num3);
				if (Vector2.SqrMagnitude(hitPoint - giftPosition) < _giftSqrRadius)
				{
					hitGiftId = i + 1;
					break;
				}
			}
		}
		_loadedBird = false;
		_shotDone = false;
		AudioPlayer.Play("AngryBirdShot.mp3");
		Sequence sequence = DOTween.Sequence();
		sequence.Append(shotTrailer.DOScaleY(1f, num4).SetEase(Ease.OutQuad)).Append(shotTrailer.DOScaleY(0.1f, num5).SetEase(Ease.OutQuad));
		Sequence sequence2 = DOTween.Sequence();
		// The bird overshoots by 100 plus 100 times pullScale, then settles back to the landing
		// distance.
		sequence2.Append(shotBird.DOAnchorPosY(num + 100f + 100f * pullScale, num2).SetEase(Ease.OutCubic)).Append(shotBird.DOAnchorPosY(num, num3).SetEase(Ease.OutQuad));
		Sequence sequence3 = DOTween.Sequence();
		sequence3.Append(shotBird.DOScale(num6, num2).SetEase(Ease.OutCubic)).Append(shotBird.DOScale(num7, num3).SetEase(Ease.OutQuad))
			.AppendInterval(0.06f)
			.OnComplete(delegate
			{
				// Flags the flight as finished so a waiting RequestShot can go on. Misses finish
				// at once, while gift and dragon hits finish in RequestShot after the server
				// replies.
				_shotDone = true;
				shotBird.gameObject.SetActive(false);
				if (hitWindbell)
				{
					view.windbell.OnHit();
				}
				else if (hitGiftId == 100)
				{
					view.dragon.OnHit();
				}
				if (hitWindbell || hitGiftId == 100)
				{
					// "animation" plays for a gift or dragon hit, and "animation2" for a windbell
					// hit with no gift.
					shotBoom.ChangeAnimation((hitGiftId > 0) ? "animation" : "animation2", false, 1f);
					shotBoom.rectTransform.anchoredPosition = hitPoint;
					shotBoom.gameObject.SetActive(true);
					StartCoroutine(DeactiveBoom());
				}
				if (hitGiftId <= 0)
				{
					ShotComplete(false, hitWindbell, hitGiftId, hitPoint);
				}
			});
		// During the guide, shots that hit no gift or dragon skip the server request.
		if (view.data.guideLeftTimes <= 0 || hitGiftId > 0)
		{
			StartCoroutine(RequestShot(hitWindbell, hitGiftId, hitPoint));
		}
	}
	private void ShotComplete(bool requestFail, bool hitWindbell, int hitGiftId, Vector2 hitPoint)
	{
		// A failed request only resets the gifts to standby; otherwise the reactions depend on
		// whether a gift, the windbell, or nothing was hit. Every path ends by loading the next
		// bird.
		if (requestFail)
		{
			view.windbell.PlayGiftsStandBy();
		}
		else if (hitGiftId > 0)
		{
			view.friendHead.OnHit();
			view.windbell.PlayGiftsCry();
		}
		else if (hitWindbell)
		{
			view.friendHead.OnHitWindbell();
			view.windbell.PlayGiftsLaugh();
		}
		else
		{
			view.friendHead.OnMiss();
			view.windbell.PlayGiftsLaugh();
		}
		if (view.data.guideLeftTimes > 0)
		{
			view.OnCheckShotSucceed();
		}
		view.friendHead.standBy = true;
		LoadBird();
	}
	private IEnumerator RequestShot(bool hitWindbell, int hitGiftId, Vector2 hitPoint)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("target", view.data.windbellData.userId);
		wWWForm.AddField("boxId", hitGiftId);
		HTTPOperation oper = HTTP.Submit("slingshot/shot/", wWWForm, true);
		// Buttons stay disabled while the request is in flight.
		view.mainUI.SetBtnsEnable(false);
		yield return oper;
		view.mainUI.SetBtnsEnable(true);
		LitJson.JsonData jsonData = oper.GetJsonData();
		int requestRet = JsonUtils.GetRequestRet(jsonData);
		jsonData = JsonUtils.GetJson(jsonData, "data");
		if (requestRet == 0)
		{
			view.data.OnShot(jsonData);
		}
		float time = Time.time;
		// Waits for the flight tween to finish before showing results, so rewards never appear
		// before the bird lands.
		while (!_shotDone)
		{
			yield return 0;
		}
		float num = Time.time - time;
		if (requestRet == 0)
		{
			if (hitGiftId == 100)
			{
				LitJson.JsonData boomReward = JsonUtils.GetJson(jsonData, "boomReward");
				if (boomReward != null)
				{
					view.SetInteractable(false);
					// Keeps at least 1.5 s between the wait above starting and the bomb. If the
					// flight took 0.4 s more, this waits another 1.1 s.
					yield return new WaitForSeconds(Mathf.Max(0f, 1.5f - num));
					yield return view.dragon.BombGifts();
					yield return PlayDragonReward(boomReward);
					view.SetInteractable(true);
					MonoSingleton<MissionMgr>.Instance.RecordMainMission("shotGiftBoxBoom", 1L, MonoSingleton<FriendMgr>.Instance.GetFriendTypeKey(view.data.windbellData.userId));
				}
			}
			else if (hitGiftId > 0)
			{
				LitJson.JsonData json = JsonUtils.GetJson(jsonData, "reward");
				if (json != null)
				{
					view.reward.PlayReward(new RewardData(json), hitPoint, 1f);
					MonoSingleton<MissionMgr>.Instance.RecordMainMission("shotGiftBox", 1L, MonoSingleton<FriendMgr>.Instance.GetFriendTypeKey(view.data.windbellData.userId));
				}
			}
			// Each successful shot during the guide uses up one guide turn, and the guide ends
			// when the count reaches zero.
			if (view.data.guideLeftTimes > 0)
			{
				AngryBirdData angryBirdData = view.data;
				int num2 = angryBirdData.guideLeftTimes - 1;
				angryBirdData.guideLeftTimes = num2;
				if (num2 == 0)
				{
					view.OnGuideFinished(1.5f);
				}
			}
		}
		// The windbell and dragon display is refreshed from the current data even when the request
		// failed.
		view.dragon.SetShellVisible(view.data.windbellData.isDragon);
		view.windbell.UpdateGifts(view.data.windbellData.windbellGifts, false);
		view.windbell.SetSuperGift(view.data.windbellData.superGiftId);
		view.mainUI.SetRemainTimeActive();
		if (hitGiftId > 0)
		{
			ShotComplete(requestRet != 0, hitWindbell, hitGiftId, hitPoint);
		}
	}
	public IEnumerator PlayDragonReward(LitJson.JsonData json)
	{
		view.SetInteractable(false);
		float num = 1.2f;
		float num2 = 1.4f;
		for (int i = 0; i < 12; i++)
		{
			string key = (i + 1).ToString();
			LitJson.JsonData json2 = JsonUtils.GetJson(json, key);
			if (json2 != null)
			{
				Vector2 runtimeGiftPosition = view.windbell.GetRuntimeGiftPosition(i);
				RectTransform rectTransform = Object.Instantiate(shotBoomPrefab).transform as RectTransform;
				rectTransform.SetParent(base.transform, false);
				rectTransform.anchoredPosition = runtimeGiftPosition;
				// Each burst object destroys itself after 3 s.
				Object.Destroy(rectTransform.gameObject, 3f);
				view.windbell.SetGiftActive(i, false);
				view.reward.PlayReward(new RewardData(json2), runtimeGiftPosition, num2);
				yield return new WaitForSeconds(num);
				if (num > 0.6f)
				{
					num -= 0.2f;
				}
				if (num2 < 2f)
				{
					num2 += 0.2f;
				}
			}
		}
		view.SetInteractable(true);
	}
	private IEnumerator DeactiveBoom()
	{
		// Hides the boom once its Spine animation finishes, so it can be shown again on the next
		// hit.
		yield return shotBoom.WaitForCompletion();
		shotBoom.gameObject.SetActive(false);
	}
	public void PlayFriendShot(int giftId)
	{
		// giftId is 1-based. A temporary bird is created so the friend's shot does not use this
		// player's shotBird.
		Vector2 giftPosition = view.windbell.GetGiftPosition(giftId - 1, 0.96f);
		GameObject go = Object.Instantiate(shotBirdPrefab);
		RectTransform friendShotBird = go.transform as RectTransform;
		friendShotBird.SetParent(base.transform, false);
		Transform transform = friendShotBird.Find("Trailer");
		transform.localScale = new Vector3(1f, 0.2f, 1f);
		DOTween.Sequence().Append(transform.DOScaleY(1f, 0.4f).SetEase(Ease.OutQuad)).Append(transform.DOScaleY(0.1f, 0.4f)
			.SetEase(Ease.OutQuad));
		// The shot starts 120 units past half the view width and 300 below the gift; gifts 6 to 11
		// come from the mirrored left side.
		Vector2 startPosition = new Vector2(_viewRect.width * 0.5f + 120f, giftPosition.y - 300f);
		if (giftId == 6 || giftId == 7 || giftId == 8 || giftId == 9 || giftId == 10 || giftId == 11)
		{
			startPosition.x = 0f - startPosition.x;
		}
		// The Bezier control point sits halfway across and 400 above the gift, which makes the
		// arc; the bird is rotated once to face the gift.
		Vector2 middlePostion = new Vector2(startPosition.x - (startPosition.x - giftPosition.x) * 0.5f, giftPosition.y + 400f);
		Vector2 vector = giftPosition - startPosition;
		friendShotBird.localEulerAngles = Vector3.forward * 57.29578f * Mathf.Atan2(0f - vector.x, vector.y);
		friendShotBird.anchoredPosition = startPosition;
		DOTween.To(delegate(float x)
		{
			friendShotBird.anchoredPosition = Bezier.GetPoint(startPosition, middlePostion, giftPosition, x);
		}, 0f, 1f, 1f).SetEase(Ease.OutQuad);
		friendShotBird.DOScale(0.5f, 1f).SetEase(Ease.OutQuad).OnComplete(delegate
		{
			Object.Destroy(go);
			RectTransform rectTransform = Object.Instantiate(shotBoomPrefab).transform as RectTransform;
			rectTransform.SetParent(base.transform, false);
			rectTransform.anchoredPosition = giftPosition;
			Object.Destroy(rectTransform.gameObject, 3f);
			view.windbell.SetGiftActive(giftId - 1, false);
			view.mainUI.SetRemainTimeActive();
		});
	}
	private void OnShotBirdChanged(object args)
	{
		LoadBird();
	}
	private Vector2 ScreenToLocalPoint(Vector2 screenPosition)
	{
		// Moves the origin to the screen center, then scales into this rect's units. With a
		// 1080x1920 screen, a touch at (540, 960) maps to (0, 0).
		screenPosition -= _resolution * 0.5f;
		return new Vector2(screenPosition.x * _screenScale.x, screenPosition.y * _screenScale.y);
	}
	private void UpdateWrapper(Vector2 direction)
	{
		// The aim vector is the pull offset shifted 60 units down, so even a zero pull has a
		// downward aim. The angle in degrees tilts the wrapper to match; a straight-down pull
		// gives 0.
		shotDirection = direction - Vector2.up * 60f;
		wrapper.anchoredPosition = _wrapperInitPosition + direction;
		wrapper.localEulerAngles = Vector3.forward * 57.29578f * Mathf.Atan2(shotDirection.x, 0f - shotDirection.y);
	}
	private void WrapperBack(bool playAudio, float duration = 0.75f)
	{
		if (playAudio)
		{
			AudioPlayer.Play("AngryBirdWrapperBack.mp3");
		}
		// Elastic return to rest; UpdateBungee runs on each step so the straps follow the wobble.
		wrapper.DOAnchorPos(_wrapperInitPosition, duration).SetEase(Ease.OutElastic);
		wrapper.DORotate(Vector3.zero, duration).SetEase(Ease.OutElastic).OnUpdate(UpdateBungee)
			.OnComplete(UpdateBungee);
	}
	private void UpdateBungee()
	{
		float num = Vector2.Distance(wrapper.anchoredPosition, _wrapperInitPosition);
		// Stretch ratio from 0 at rest to 1 at full pull. At full pull the base and ties squash to
		// 0.9, straps and ties drop 20 units, and wood grain grows to 1.2 and drops 24.
		float num2 = num / _circleRadius;
		shotBase.localScale = new Vector3(1f, 1f - num2 * 0.1f, 1f);
		bungeeLeft.anchoredPosition = new Vector2(bungeeLeft.anchoredPosition.x, _bungeeLeftInitY - num2 * 20f);
		bungeeRight.anchoredPosition = new Vector2(bungeeRight.anchoredPosition.x, _bungeeRightInitY - num2 * 20f);
		Vector2 vector = base.transform.InverseTransformPoint(wrapperLeft.position);
		Vector2 vector2 = vector - bungeeLeft.anchoredPosition;
		// Each strap is stretched from its anchor to the wrapper's side point and rotated to face
		// it.
		bungeeLeft.localScale = new Vector3(1f, (vector2.magnitude + 4f) / 8f, 1f);
		bungeeLeft.localEulerAngles = Vector3.forward * Mathf.Atan2(vector2.x, 0f - vector2.y) * 57.29578f;
		Vector2 vector3 = base.transform.InverseTransformPoint(wrapperRight.position);
		Vector2 vector4 = vector3 - bungeeRight.anchoredPosition;
		bungeeRight.localScale = new Vector3(1f, (vector4.magnitude + 4f) / 8f, 1f);
		bungeeRight.localEulerAngles = Vector3.forward * Mathf.Atan2(vector4.x, 0f - vector4.y) * 57.29578f;
		tieLeft.localScale = (tieRight.localScale = new Vector3(1f, 1f - num2 * 0.1f, 1f));
		tieLeft.anchoredPosition = new Vector2(tieLeft.anchoredPosition.x, _tieLeftInitY - num2 * 20f);
		tieRight.anchoredPosition = new Vector2(tieRight.anchoredPosition.x, _tieRightInitY - num2 * 20f);
		woodGrainLeft.localScale = (woodGrainRight.localScale = new Vector3(1f, 1f + num2 * 0.2f, 1f));
		woodGrainLeft.anchoredPosition = new Vector2(woodGrainLeft.anchoredPosition.x, _woodLeftInitY - num2 * 24f);
		woodGrainRight.anchoredPosition = new Vector2(woodGrainRight.anchoredPosition.x, _woodRightInitY - num2 * 24f);
	}
	public void LoadBird()
	{
		// Does nothing while a bird is loading or loaded, or when none remain. Otherwise it resets
		// the bird to the arc start for Update to animate, using values set in Start.
		if (_loadingBird || _loadedBird || view.data.ShotBirdCount <= 0)
		{
			return;
		}
		_loadingBird = true;
		_loadedBird = false;
		AudioPlayer.Play("AngryBirdLoadBird.mp3");
		bird.anchoredPosition = _birdStartPosition;
		bird.localScale = Vector3.one * 0.7f;
		bird.localEulerAngles = Vector3.zero;
		_birdFrameCount = 0;
		_birdSpeed = _birdInitSpeed;
		bird.gameObject.SetActive(true);
		birdAnimation.OnLoad();
		view.mainUI.OnLoadBird();
	}
}
