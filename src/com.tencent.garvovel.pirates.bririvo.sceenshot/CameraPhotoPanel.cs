/*
 * Shows a share photo with a per-type overlay and offers two share buttons and a close button.
 * OnAwake hides every overlay, sets the share button sprites and labels from the login type, and
 * wires the three buttons. OnOpen reads CameraPhotoPanelData into mShareType and dataObj, decodes
 * the share image bytes into a new texture for _photoBg, activates the matching overlay and shows
 * the button row. A share hides the buttons, waits for the frame to render, captures the _imageCap
 * region through ShareMgr, then calls PlatformSocialMgr, whose callback closes the panel with a
 * ShareResultStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 描述：计拍照界面
/// 
/// </summary>
public class CameraPhotoPanel : UIWin
{
    [SerializeField]
    Button _shareFriendBtn;
    [SerializeField]
    Button _shareAllBtn;
    [SerializeField]
    Button _closeBtn;
    [SerializeField]
    Image _shareSprite;
    [SerializeField]
    Image _shareFriendSprite;
    [SerializeField]
    Language _shareFriendBtnText;
    [SerializeField]
    Language _shareAllBtnText;
    [SerializeField]
    RawImage _photoBg;
    [SerializeField]
    RectTransform _imageCap;//需要截图的范围
    [SerializeField]
    RectTransform _btnInfoRectTransform;
    [SerializeField]
    PhotoPuzzle _photoPuzzle;
    [SerializeField]
    PhotoAttack _photoAttack;
    [SerializeField]
    PhotoWanted _photoWantedJoin;
    [SerializeField]
    PhotoWanted _photoWantedOrder;
    [SerializeField]
    PhotoSteal _photoSteal;
    [SerializeField]
    PhotoBoss _photoKillBoss;
    [SerializeField]
    PhotoBoss _photoHelpBoss;
    public Sprite qqSprite;
    public Sprite wxSprite;
    public Sprite qqBg;
    public Sprite wxBg;
    public Sprite qqFlag;
    public Sprite wxFlag;

    /// <summary>
    /// Set only in OnOpen from CameraPhotoPanelData; the photo loading, overlay choice, capture and
    /// share calls all read them.
    /// </summary>
    private TencentShareType mShareType;
    private object dataObj;

    private CameraPhotoPanelData _data;


    /// <summary>
    /// Hides all seven overlay widgets once in awake; ShowShareInfo later turns on at most one of
    /// them per open.
    /// </summary>
    void InitPhotoInfo()
    {
        _photoPuzzle.gameObject.SetActive(false);
        _photoAttack.gameObject.SetActive(false);
        _photoWantedJoin.gameObject.SetActive(false);
        _photoWantedOrder.gameObject.SetActive(false);
        _photoSteal.gameObject.SetActive(false);
        _photoKillBoss.gameObject.SetActive(false);
        _photoHelpBoss.gameObject.SetActive(false);
    }
    
    void InitShareBtn()
    {
        _shareFriendBtnText.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.friend");
        // A loginType of 3 picks the qq sprite, flag and UI.CameraPhoto.qq label, and any other
        // value picks the wx set; the friend label text and the shadow effect are the same in both
        // branches.
        if(Global.loginType == 3)
        {
            _shareSprite.sprite = qqSprite;
            _shareSprite.SetNativeSize();
            _shareFriendSprite.sprite = qqFlag;
            _shareFriendSprite.SetNativeSize();
            _shareFriendBtnText.SetEffectType(Language.TextEffectType.ShadowBlue);
            _shareAllBtnText.SetEffectType(Language.TextEffectType.ShadowBlue);
            _shareAllBtnText.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.qq");
        }
        else
        {
            _shareSprite.sprite = wxSprite;
            _shareSprite.SetNativeSize();
            _shareFriendSprite.sprite = wxFlag;
            _shareFriendSprite.SetNativeSize();
            _shareFriendBtnText.SetEffectType(Language.TextEffectType.ShadowBlue);
            _shareAllBtnText.SetEffectType(Language.TextEffectType.ShadowBlue);
            _shareAllBtnText.gameObject.GetComponent<Text>().text = Language.GetText("UI.CameraPhoto.wx");
        }
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();
        InitPhotoInfo();
        InitShareBtn();
        // Listeners are added once here, while OnOpen can run on every opening of the window.
        _shareFriendBtn.onClick.AddListener(OnShareToFriend);
        _shareAllBtn.onClick.AddListener(OnShareToAll);
        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
    }
    private void LoadSharePhoto()
    {
        // LoadImage resizes the 2x2 placeholder to the decoded image size, and passing true makes
        // the texture non-readable after upload.
        Texture2D t2d = new Texture2D(2, 2);
        t2d.LoadImage(MonoSingleton<ShareImageMgr>.Instance.GetShareImageNew(mShareType), true);
        _photoBg.texture = t2d;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // If openParams is null or of another type, mShareType and dataObj keep the values from
        // the previous open, so the photo and overlay follow that earlier share type.
        if(openParams is CameraPhotoPanelData)
        {
            _data = (CameraPhotoPanelData)openParams;
            mShareType = _data.ShareType;
            dataObj = _data.DataObj;
        }

        LoadSharePhoto();
        ShowShareInfo();
        // Re-shows the button row, which both share coroutines hide before capturing.
        _btnInfoRectTransform.gameObject.SetActive(true);
    }

    void ShowShareInfo()
    {
        // Each case with only a break, and any type not listed, shows the photo with no overlay;
        // Destroyed, WantedIn, StealCK and the puzzle cases have their overlay cast dataObj to its
        // own data type, so the payload must match the share type.
        switch (mShareType)
        {
            case TencentShareType.Destroyed://打爆对方
                _photoAttack.gameObject.SetActive(true);
                _photoAttack.Show(dataObj, mShareType);
                break;
            case TencentShareType.KillBoss://击杀boss
                _photoKillBoss.gameObject.SetActive(true);
                _photoKillBoss.Show(mShareType);
                break;
            case TencentShareType.HelpKillBoss://击杀boss
                _photoHelpBoss.gameObject.SetActive(true);
                _photoHelpBoss.Show(mShareType);
                break;
            case TencentShareType.WantedIn:
                _photoWantedJoin.gameObject.SetActive(true);
                _photoWantedJoin.Show(mShareType, dataObj);
                break;
            case TencentShareType.WantedOrder:
                _photoWantedOrder.gameObject.SetActive(true);
                _photoWantedOrder.Show(mShareType, dataObj);
                break;
            case TencentShareType.InviteShare: //邀请分享
            case TencentShareType.FindIsland://岛屿捜救
            case TencentShareType.IslandMax://岛屿超越
            case TencentShareType.OlTimeShare://在线分享
            case TencentShareType.ShieldShare://护盾分享
            case TencentShareType.StealShare:
            case TencentShareType.WheelShare://转盘分享
            case TencentShareType.DungeonShare://地牢挖掘机分享
            case TencentShareType.AngryBird: //愤怒的小鸟分享
            case TencentShareType.PicPiece: //图片拼拼看
                break;
            case TencentShareType.StealCK://偷取金币
                _photoSteal.gameObject.SetActive(true);
                _photoSteal.Show(dataObj);
                break;
            case TencentShareType.PuzzleFinish://拼图完成与在线拼图
            case TencentShareType.PuzzleOnline:
                _photoPuzzle.gameObject.SetActive(true);
                _photoPuzzle.Show(dataObj, mShareType);
                break;
            case TencentShareType.RelationNetReport://关系网举报
            case TencentShareType.WeeklyPaper:
                break;
        }
    }

    void OnShareToFriend()
    {
        // HelpKillBoss and WantedIn skip the screenshot: they report the Send state, then send a
        // named quiet message to the platformId in Global.currentFriendsHeadData; every other type
        // captures and shares to a session.
        if(mShareType == TencentShareType.HelpKillBoss)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("BossDefeat",QuietResultStatus.Send);
            CSharpSingleton<QuietMgr>.Instance.SendQuiet("BossDefeat", Global.currentFriendsHeadData.platformId, OnSendQuietCallBack, null);
        }
        else
            if(mShareType == TencentShareType.WantedIn)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("WantedJoin", QuietResultStatus.Send);
            CSharpSingleton<QuietMgr>.Instance.SendQuiet("WantedJoin", Global.currentFriendsHeadData.platformId, OnSendQuietCallBack, null);
        }
        else
        {
            StartCoroutine(ShareToFriend());
        }
    }

    /// <summary>
    /// A success shows the tip for 2 seconds, but the panel closes through OnClose in every case,
    /// with no ShareResultStatus.
    /// </summary>
    void OnSendQuietCallBack(FriendShareResult result)
    {
        if(result.IsSucc)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.tips"),2f);
        }
        OnClose();
    }

    IEnumerator ShareToFriend()
    {
        // Hiding the button row and waiting for end of frame lets a frame render without it before
        // the capture runs.
        _btnInfoRectTransform.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return CaptureScreen();
        // The result arrives in OnShareTencentSessionCallBack, which reports Session on success.
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(mShareType, string.Empty, OnShareTencentSessionCallBack, null);
    }

    void OnShareToAll()
    {
        StartCoroutine(ShareToAll());
    }

    IEnumerator ShareToAll()
    {
        _btnInfoRectTransform.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return CaptureScreen(false);
        // The result arrives in OnShareTencentFriendCallBack, which reports Friend on success.
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(mShareType, string.Empty, OnShareTencentFriendCallBack);
    }

    /// <summary>
    /// 分享结果回调
    /// </summary>
    /// <param name="result"></param>
    void OnShareTencentFriendCallBack(FriendShareResult result)
    {
        // Example: a failed result with Flag Cancel closes with ShareResultStatus.Cancel; a failed
        // result with any other flag closes with Error.
        if (result.IsSucc)
        {
            Close(ShareResultStatus.Friend);
        }
        else
        {
            Close(result.Flag == ShareResultFlag.Cancel ? ShareResultStatus.Cancel : ShareResultStatus.Error);
        }
    }

    void OnShareTencentSessionCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            Close(ShareResultStatus.Session);
        }
        else
        {
            Close(result.Flag == ShareResultFlag.Cancel ? ShareResultStatus.Cancel : ShareResultStatus.Error);
        }
    }

    //分享关闭只单机腾讯平台的分享结果展示界面
    void OnShareTencentCloseCallBack(FriendShareResult result)
    {
        // Closes with ShareResultStatus.Close whatever the result holds.
        Close(ShareResultStatus.Close);
    }

    IEnumerator CaptureScreen(bool isSave = false)
    {
        // Yields until ShareMgr finishes capturing _imageCap for the current share type, so the
        // share call that follows runs only after the capture.
        yield return CSharpSingleton<ShareMgr>.Instance.CaptureImage(mShareType, _imageCap);
    }

    void OnCloseBtnClickCallBack()
    {
        // The close button builds a cancel result by hand so that it takes the same path as a
        // closed platform share.
        FriendShareResult closeCallBack = new FriendShareResult();
        closeCallBack.IsSucc = false;
        closeCallBack.Flag = ShareResultFlag.Cancel;
        OnShareTencentCloseCallBack(closeCallBack);
    }

    protected override void OnWinDestroy()
    {
        // A texture made at runtime is not freed along with the window, so the one created by
        // LoadSharePhoto is destroyed here.
        base.OnWinDestroy();
        //销毁已加载的指定纹理
        if (_photoBg.texture != null)
            DestroyImmediate(_photoBg.texture);
    }

}
