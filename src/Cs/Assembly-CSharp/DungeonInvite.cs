/*
 * Shows a queue of invite popups beside the dungeon activity button, one entry at a time. Show
 * either starts a coroutine that loads and instantiates the prefab once, or reuses the live
 * instance. ShowRoutine then consumes the paired picture lists in DungeonInviteData. For each
 * entry it waits for the head image callback and for the activity UI to be visible, then plays the
 * container animation. It destroys the object when the queue is empty. Each method hands its work
 * to its matching static delegate instead whenever that delegate is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using XLua;

public class DungeonInvite : MonoBehaviour
{
	[SerializeField]
	private HeadImage head;
	[SerializeField]
	private GameObject container;
	private Animator animator;
	/// <summary>
	/// Null until InitRoutine instantiates the prefab; Show checks it to decide between loading and
	/// reusing. A destroyed instance compares equal to null under Unity's overloaded ==, so a later
	/// Show loads again.
	/// </summary>
	private static DungeonInvite mInstance;
	private static GameAssetRequest request;
	/// <summary>
	/// Stops a second ShowRoutine from running; a call made while one is active ends at once.
	/// </summary>
	private bool isInCoroutine;
	/// <summary>
	/// Set before each SetHead and cleared by ShowCallBack, so ShowRoutine waits until the head
	/// image reports back.
	/// </summary>
	private bool noCallback;
	private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
	private static __Gen_Hotfix_Delegate2 __Hitfix0_Show;
	private static __Gen_Hotfix_Delegate39 __Hitfix0_Init;
	private static __Gen_Hotfix_Delegate2 __Hitfix0_Awake;
	private static __Gen_Hotfix_Delegate0 __Hitfix0__Show;
	private static __Gen_Hotfix_Delegate17 __Hitfix0_Coroutine_show;
	private static __Gen_Hotfix_Delegate2 __Hitfix0_ShowCallBack;
	private static __Gen_Hotfix_Delegate2 __Hitfix0_OnDestroy;

	public DungeonInvite()
	{
		this.noCallback = true;
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}

	public static void Show(DungeonInviteData data)
	{
		if ((__Hitfix0_Show != null))
		{
			__Hitfix0_Show.Invoke(data);
		}
		else if (mInstance == null)
		{
			CoroutineProxy.Start(Init(data));
		}
		else
		{
			mInstance._Show(data);
		}
	}

	private static IEnumerator Init(DungeonInviteData data)
	{
		var __Hitfix_result = (__Hitfix0_Init != null) ? ((IEnumerator)__Hitfix0_Init.Invoke(data)) : InitRoutine(data);
		return __Hitfix_result;
	}

	private static IEnumerator InitRoutine(DungeonInviteData data)
	{
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("Dungeon/DungeonInvite");
			// Waits for the load to finish before request.asset is read.
			yield return request;
			GameObject instanceObject = Object.Instantiate<GameObject>(request.asset as GameObject);
			mInstance = instanceObject.GetComponent<DungeonInvite>();
		}
		yield return mInstance.Coroutine_show(data);
	}

	private void Awake()
	{
		if ((__Hitfix0_Awake != null))
		{
			__Hitfix0_Awake.Invoke(this);
		}
		else
		{
			container.SetActive(false);
			animator = container.GetComponent<Animator>();
		}
	}

	private void _Show(DungeonInviteData data)
	{
		if ((__Hitfix0__Show != null))
		{
			__Hitfix0__Show.Invoke(this, data);
		}
		else
		{
			CoroutineProxy.Start(Coroutine_show(data));
		}
	}

	private IEnumerator Coroutine_show(DungeonInviteData data)
	{
		var __Hitfix_result = (__Hitfix0_Coroutine_show != null) ? ((IEnumerator)__Hitfix0_Coroutine_show.Invoke(this, data)) : ShowRoutine(data);
		return __Hitfix_result;
	}

	private IEnumerator ShowRoutine(DungeonInviteData data)
	{
		if (isInCoroutine)
		{
			yield break;
		}
		isInCoroutine = true;
		// Index 0 of both lists is removed together, so three queued entries give three popups in
		// order.
		while (data.fbPic.Count > 0)
		{
			noCallback = true;
			head.SetHead(data.curPic[0], data.fbPic[0], new UnityAction(ShowCallBack));
			data.curPic.RemoveAt(0);
			data.fbPic.RemoveAt(0);
			while (!ActivityCenterUI.Instance.IsVisible || noCallback)
			{
				yield return null;
			}
			animator.enabled = true;
			container.transform.position = ActivityCenterUI.Instance.GetActBtnRectTrans("dungeon").transform.position + new Vector3(-0.3f, 0.25f, 0f);
			// Toggling off then on restarts the animator, so every entry replays its animation.
			container.SetActive(false);
			container.SetActive(true);
			// Waits until one full pass has played (normalizedTime reaches 1). If a
			// DungeonSceneManager exists, the queue is cleared, which also ends the outer loop.
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f || !container.activeSelf)
			{
				if (MonoSingleton<DungeonSceneManager>.Instance != null)
				{
					data.fbPic.Clear();
					break;
				}
				yield return null;
			}
			animator.enabled = false;
		}
		isInCoroutine = false;
		Destroy(gameObject);
	}

	private void ShowCallBack()
	{
		if ((__Hitfix0_ShowCallBack != null))
		{
			__Hitfix0_ShowCallBack.Invoke(this);
		}
		else
		{
			noCallback = false;
		}
	}

	private void OnDestroy()
	{
		if ((__Hitfix0_OnDestroy != null))
		{
			__Hitfix0_OnDestroy.Invoke(this);
		}
		else
		{
			request.Unload();
		}
	}
}
