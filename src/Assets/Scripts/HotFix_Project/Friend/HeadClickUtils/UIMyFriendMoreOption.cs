/*
 * A single shared popup shown beside a player head, with check-island, add-friend, delete-friend
 * and an optional custom button. Show starts a coroutine that loads and instantiates the prefab on
 * first use. The clone registers itself as the static _option in Awake and starts hidden. The
 * coroutine then hands it the click data, and Init scales it in. It hides when its anchor moves,
 * after any button press, or through the close action passed with the window-change event.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendMoreOption : MonoBehaviour 
{
	#region static

	private static UIMyFriendMoreOption _option;
	private static GameAssetRequest _request;

	[SerializeField]
	private GameObject add;
	[SerializeField]
	private GameObject common;
	[SerializeField]
	private GameObject _delete;

	[SerializeField]
	private Text commonBtnText;


	private static CheckIslandInfo s_info;

	private HeadClickInfo h_info;
	private int _uid;

	private Tween _tween;

	private Transform _tarTrans;
    private Transform _transform;
	private GameObject _go;

	public static bool Visible
	{
		// Counts the object as visible while a scale-out is still running, because deactivation
		// happens only when that tween completes.
		get { return _option != null && _option._go != null && _option._go.activeInHierarchy; }
	}


	#endregion

	void Awake()
	{
		_option = this;
		_go = gameObject;
		// The second child is the panel that gets positioned and scaled. The object is deactivated
		// here so it stays hidden until Init.
		_transform = transform.GetChild(1);
		_go.SetActive(false);
	}

	void OnDestroy()
	{
		_request.Unload();
	}

	/// <summary>
	/// 显示
	/// </summary>
	public static void Show(Transform trans , int uid, CheckIslandInfo info ,HeadClickInfo clickInfo)
	{
		CoroutineProxy.Start(InitializeAndShow(trans, uid, info, clickInfo));
	}

	static IEnumerator InitializeAndShow(Transform trans, int uid, CheckIslandInfo info, HeadClickInfo clickInfo)
	{
		yield return LoadOption();
		_option.h_info = clickInfo;
		s_info = info;
		_option._uid = uid;
		_option._tarTrans = trans;
		_option.Init();
		_option.transform.SetAsLastSibling();
	}

	static IEnumerator LoadOption()
	{
        if (_option == null)
		{
			_request = GameAssets.LoadAsync<GameObject>("Common/UI/HeadMoreOption");
			yield return _request;
            // When _option already exists, nothing is loaded. Otherwise the clone's Awake assigns
            // _option, which InitializeAndShow reads right after this.
            GameObject.Instantiate(_request.asset);
		}
	}

	static void SetOption(Transform trans)
	{
		_option._tarTrans = trans;
		_option.Init();
		_option.transform.SetAsLastSibling();
	}

	void Init()
	{
        _go.SetActive(true);

        _transform.position = _tarTrans.position;
		DOTween.Kill(_transform);
		_transform.localScale = Vector3.zero;
		// Killing the panel's tweens first stops a running hide, whose completion would otherwise
		// deactivate the popup just shown. The panel then scales from 0 to 1 over 0.3 s with an
		// overshoot ease.
		_tween = _transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack);


        BackInfo info = new BackInfo(this.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);

        var friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(_uid);

        _delete.SetActive(friend.IsCanDelete());

        common.SetActive(h_info != null);

        if (null != h_info)
            commonBtnText.text = h_info.Language;

        // When isSpinsBack is false, the add button stays hidden and the rest is skipped.
        // Otherwise it shows only for another user for whom HasFriendExceptUnion is false.
        if(!FriendSendEnergyMgr.Instance.isSpinsBack)
        {
			add.SetActive(false);

            return;
        }

        add.SetActive(s_info.uid != Global.userData.uid && !MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(s_info.uid));
	}

	void Update()
	{
		// Init placed the panel exactly on the anchor, so any later movement of the anchor closes
		// the popup.
		if (_transform.position != _tarTrans.position)
		{
			Hide();
		}
	}

	public void Hide()
	{
		// Hide is ignored while a tween is playing, so Update keeps retrying each frame until the
		// scale-in ends.
		if (_tween != null && _tween.IsPlaying())
		{
			return;
		}

		DOTween.Kill(_transform);
		_tween =  _transform.DOScale(0.0f, 0.2f).SetEase(Ease.Linear).OnComplete(()=>
		{
			_go.SetActive(false);
		}); 

		// Clearing h_info means the custom callback cannot fire again until the next Show supplies
		// one.
		h_info = null;

		BackInfo info = new BackInfo(this.name);
		EventCenter.Invoke("CloseWindow", info);
	}

	public void OnBtnCheckClick()
	{
		UICheckIsland.CheckIsland(s_info , false,true);
		Hide();
	}

	public void OnBtnCommonClick()
	{
        if (null != h_info)
            h_info.CallBack();
        Hide();
	}

	public void OnBtnAddClick()
	{
		MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(s_info.uid , FriendType.Search ,  false ,true , (succ) =>
		{
		},false);
		Hide();
	}

	public void OnBtnDeleteClick()
	{
		
		// Deleting first asks for confirmation, with the nickname passed through ShortenNick with
		// 8. On OK, if no Broken items are left, it opens a quick purchase instead of deleting.
		// The popup hides right away without waiting for the dialog.
		TipsPanel.Param param = new TipsPanel.Param(string.Format(Language.GetText("UI.MyFriends.tip", true), Utils.ShortenNick(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(_uid).name, 8)));
		param.onCancelClick = delegate () {};
		param.onOkClick = delegate ()
		{
			if (Global.userData.Broken.Value <= 0)
			{
				QuickBuyProp.Buy("broken", new ReportModules(ReportPrimaryModuleID.friend));
			}
			else
			{
                MonoSingleton<FriendMgr>.Instance.DeleteFriend(_uid, (succ) => { });
			}
		};
		TipsPanel.Show(param);
		Hide();
	}

  
}
