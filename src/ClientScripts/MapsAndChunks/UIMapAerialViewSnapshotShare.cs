#if !UNITY_IPHONE
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
class UIMapAerialViewSnapshotShare : MonoBehaviour
{
    private const TencentShareType MapShareType = TencentShareType.MapAerialView;

    [SerializeField]
    private Button _buttonClose;
    [SerializeField]
    private RectTransform _rtMapRootPlaceHolder;
    [SerializeField]
    private RectTransform _rtPhotoSizePlaceHolder;
    [SerializeField]
    private Button _buttonShareToFriend;
    [SerializeField]
    private Button _buttonShareToMoments;
    [SerializeField]
    private Button _buttonShareToFacebook;

    [SerializeField]
    private Text _textShareToFriendLabel;
    [SerializeField]
    private Text _textShareToMomentsLabel;
    
    [SerializeField]
    private Image _imageShareToFriendIcon;
    [SerializeField]
    private Image _imageShareToMomentsIcon;
    [SerializeField]
    private HeadImage _headImage;    
    [SerializeField]
    private EllipsisOnOverflowText _textUserName;
	[SerializeField]
	private Sprite _qqSprite;
	[SerializeField]
	private Sprite _wxSprite;
	[SerializeField]
	private Sprite _qqBg;
	[SerializeField]
	private Sprite _wxBg;
	[SerializeField]
	private Sprite _qqFlag;
	[SerializeField]
	private Sprite _wxFlag;

    private Action _onSnapshotPanelGoBack;
    
    private Vector2 _storedMapScale;
    private Vector2 _storedMapPosition;
    private RectTransform _currentTarget;

    private void Awake()
    {
        MapUtil.AddButtonClickListenerSafe(_buttonClose, OnButtonCloseClick);
        MapUtil.AddButtonClickListenerSafe(_buttonShareToFriend, OnButtonShareToFriendClick);
        MapUtil.AddButtonClickListenerSafe(_buttonShareToMoments, OnButtonShareToMomentsClick);
        MapUtil.AddButtonClickListenerSafe(_buttonShareToFacebook, OnButtonShareToMomentsClick);

        MapUtil.SetGameObjectActiveStateSafe(!Global.IsHideShareEntry && Global.platform == Platform.Tencent, _buttonShareToFriend.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(!Global.IsHideShareEntry && Global.platform == Platform.Tencent, _buttonShareToMoments.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(Global.IsInternationalVersion, _buttonShareToFacebook.gameObject); // 国际版只有左边的按钮有效

        MapUtil.SetTextSafe(_textShareToFriendLabel, Language.GetText("UI.CameraPhoto.friend"));

        if (Global.loginType == (int) LoginType.QQ)
        {
            _imageShareToMomentsIcon.sprite = _qqSprite;
            _imageShareToMomentsIcon.SetNativeSize();
            _imageShareToFriendIcon.sprite =_qqFlag;
            _imageShareToFriendIcon.SetNativeSize();
            _buttonShareToMoments.gameObject.GetComponent<Image>().sprite = _qqBg;
            _textShareToFriendLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.text = Language.GetText("UI.CameraPhoto.qq");
        }
        else
        {
            _imageShareToMomentsIcon.sprite = _wxSprite;
            _imageShareToMomentsIcon.SetNativeSize();
            _imageShareToFriendIcon.sprite =_wxFlag;
            _imageShareToFriendIcon.SetNativeSize();
            _buttonShareToMoments.gameObject.GetComponent<Image>().sprite = _wxBg;
            _textShareToFriendLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.GetComponent<Language>().SetEffectType(Language.TextEffectType.ShadowBlue);
            _textShareToMomentsLabel.text = Language.GetText("UI.CameraPhoto.wx");
        }

        _headImage.SetHead(Global.userData.head, Global.userData.headUrl);
        if (_textUserName != null)
        {
            _textUserName.text = Global.userData.nick;
        }
    }

    private void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonClose, OnButtonCloseClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonShareToFriend, OnButtonShareToFriendClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonShareToMoments, OnButtonShareToMomentsClick);
    }

    private void OnClose()
    {
        if (_currentTarget)
        {
            _currentTarget.localScale = _storedMapScale;
            _currentTarget.anchoredPosition = _storedMapPosition;
            _currentTarget = null;
        }

        MapUtil.SetGameObjectActiveStateSafe(false, gameObject);

        if (_onSnapshotPanelGoBack != null)
        {
            _onSnapshotPanelGoBack();
            _onSnapshotPanelGoBack = null;
        }
    }

    private void OnButtonCloseClick()
    {

        #region PlatformShare
        // 点击分享主要页的关闭按钮
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus .Close);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);

        #endregion
        
        OnClose();
    }

    // 发送给好友
    private void OnButtonShareToFriendClick()
    {
        this.StartCoroutine(ShareToFriendInCoroutine(()=>
        {
            CSharpSingleton<ShareMgr>.Instance.Share(MapShareType, OnShareTencentCallBack, false);
        }));
    }
    private void OnButtonShareToMomentsClick()
    {
        this.StartCoroutine(ShareToFriendInCoroutine(()=>
        {
            CSharpSingleton<ShareMgr>.Instance.Share(MapShareType, OnShareTencentCallBack, true);
        }));
    }

    private void OnButtonShareToFacebookClick()
    {
        StartCoroutine(ShareToFriendInCoroutine(null));
    }

    
    private void OnShareTencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {  
            TopTip.Show(Language.GetText("Tencent.share.Succ"));
        }

        OnClose();
    }

    private IEnumerator ShareToFriendInCoroutine(Action onCaptureScreenComplete)
    {
        yield return null;    
        yield return CSharpSingleton<ShareMgr>.Instance.CaptureImage(MapShareType, _rtPhotoSizePlaceHolder);
        yield return null;
        onCaptureScreenComplete();
    }

    public void Show(RectTransform mapRoot, Action onSnapshotPanelGoBack)
    {
        _onSnapshotPanelGoBack = onSnapshotPanelGoBack;

        _currentTarget = mapRoot;

        _storedMapScale = mapRoot.localScale;
        _storedMapPosition = mapRoot.anchoredPosition;

        _currentTarget.DOKill();

        _currentTarget.DOAnchorPos(_rtMapRootPlaceHolder.anchoredPosition, 0.1f).SetDelay(0.15f);
        
        _currentTarget.DOScale(new Vector2(_rtMapRootPlaceHolder.rect.size.x/mapRoot.rect.width,_rtMapRootPlaceHolder.rect.size.y/mapRoot.rect.height),0.1f).SetDelay(0.15f);

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(MapShareType,ShareOpenType.Initiative);//海岛全图分享窗口打开报告
    }
}
#endif
