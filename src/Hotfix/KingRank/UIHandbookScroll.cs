/*
 * Shows a paged handbook window and can save the current page as a watermarked image. OnOpen takes
 * the starting page index, fades in the backdrop and runs ShowAnimation with input disabled.
 * ShowAnimation waits for the image manager to fill its pages, closing with a bad-network report
 * after five seconds, then plays the show animation. The previous and next buttons change the
 * shared _page and move the content. Close plays the hide animation before the base close, and
 * Share renders a copy of the current page through a temporary camera into a PNG.
 */
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class UIHandbookScroll : UIWin
{
    #region binding var
    [SerializeField] private Image mask;
    [SerializeField] private GameObject waterMark;

    [SerializeField] private GameObject container;
    [SerializeField] private GameObject btnPre;
    [SerializeField] private GameObject btnNext;
    [SerializeField] private HandbookImgMgr imgMgr;
    [SerializeField] private Animator anim;
    [SerializeField] private float showAnimDuration;
    [SerializeField] private float hideAnimDuration;
    [SerializeField] private Animator[] btnAnims = new Animator[5];

    [SerializeField] private GameObject _shareLObj;
    [SerializeField] private GameObject _shareRObj;
    [SerializeField] private GameObject _shareFBObj;
    [SerializeField] private Image _shareLIcon;
    [SerializeField] private Image _shareRIcon;
    [SerializeField] private Sprite QQ;
    [SerializeField] private Sprite QQIcon;
    [SerializeField] private Sprite WC;
    [SerializeField] private Sprite WCIcon;

    [SerializeField] private Text title;
    [SerializeField] private Text shareRText;
    [SerializeField] private Text schedule;
    [SerializeField] private GameObject _loading;
    #endregion
    /// <summary>
    /// Zero-based page index; SetBtnActiveAndTitle hides the buttons at either end so the index
    /// stays in range.
    /// </summary>
    private int _page;

    protected override void OnAwake()
    {
        base.OnAwake();
        // The two share buttons appear only on the Tencent platform; the third appears only in the
        // international version.
        _shareLObj.gameObject.SetActive(Global.platform == Platform.Tencent);
        _shareRObj.gameObject.SetActive(Global.platform == Platform.Tencent);
        _shareFBObj.gameObject.SetActive(Global.IsInternationalVersion);
    }

    protected override void OnStart()
    {
        GetComponent<Canvas>().sortingLayerName = "UI";
        // Loading runs in the background; ShowAnimation polls imgMgr.IsPagesFilled to know when it
        // has finished.
        CoroutineProxy.Start(HandbookMgr.Instance.LoadAB(imgMgr.OnLoadABCallBack));

        waterMark.SetActive(false);

        GameObject loading = GameObject.Instantiate(Global.assets.loadingPrefab);
        loading.transform.SetParent(_loading.transform, false);

        // loginType 3 selects the QQ sprites and share text key; any other value selects the WC
        // ones.
        _shareLIcon.sprite = Global.loginType != 3 ? WC : QQ;
        _shareLIcon.SetNativeSize();
        _shareRIcon.sprite = Global.loginType != 3 ? WCIcon : QQIcon;
        _shareRIcon.SetNativeSize();
        shareRText.text = Language.GetText(Global.loginType != 3 ? "UI.Handbook.shareWC" : "UI.Handbook.shareQQ", true);
    }

    /// <summary>
    /// Write-only; sets enabled on every animator in btnAnims.
    /// </summary>
    private bool btnAnimsEnable
    {
        set
        {
            for (int i = 0; i < btnAnims.Length; i++)
            {
                btnAnims[i].enabled = value;
            }
        }
    }

    private IEnumerator ShowAnimation()
    {
        float time = 0;
        _loading.SetActive(true);
        while (true)
        {
            //当加载不成功时，屏幕将为空
            if (!imgMgr.IsPagesFilled)
            {
                // Time counts only while pages are unfilled, so at 60 fps the window gives up
                // after roughly 300 frames.
                time += Time.deltaTime;
                if (time > 5)
                {
                    // Bypasses Close, so the hide animation does not play on this path.
                    this.CloseByAccident();
                    _loading.SetActive(false);
                    break;
                }

                yield return null;
                continue;
            }

            _loading.SetActive(false);

            container.SetActive(true);
            imgMgr.Show(_page);

            // dotween和animation播放会冲突
            btnAnimsEnable = false;
            // The animator is enabled only for showAnimDuration and then turned off again before
            // the button animators resume.
            anim.enabled = true;
            anim.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("show"));
            yield return new WaitForSeconds(showAnimDuration);
            anim.enabled = false;

            btnAnimsEnable = true;
            break;
        }
    }

    private void CloseByAccident()
    {
        // Closes by raising the CloseWindow event with this object's name, after hiding any popup.
        NetUtils.BadNetwork();

        if (null != this._popup)
        {
            CoroutineProxy.Start(this._popup.Hide());
        }

        BackInfo backInfo = new BackInfo(_gameObject.name);
        EventCenter.Invoke("CloseWindow", backInfo);

    }

    protected override void OnOpen(object openParams)
    {
        AudioPlayer.Play("HandbookOpen.mp3");

        // openParams must be a boxed int; any other type throws at this cast.
        _page = (int)openParams;
        SetBtnActiveAndTitle();
        container.SetActive(false);

        // Killing a running fade first makes a reopen always start from a fully transparent mask
        // and fade to 0.7 alpha over 0.3 s.
        DOTween.Kill(mask);
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.3f);

        schedule.text = string.Format("{0}/{1}", HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);
        // Input stays disabled until the page-loading wait and the show animation have both
        // finished.
        GameStateUtils.DisableInputUntil(ShowAnimation());
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.HandBook, ShareOpenType.Initiative);
    }

    public void OnBtnCloseClick()
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
        Close();
    }

    /// <summary>
    /// msg is ignored; the real close happens through base.Close(null) once HideAnimation ends.
    /// </summary>
    public override void Close(object msg)
    {
        GameStateUtils.DisableInputUntil(HideAnimation());
    }

    private IEnumerator HideAnimation()
    {
        AudioPlayer.Play("HandbookClose.mp3");
        anim.enabled = true;
        anim.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("hide"));
        // The mask fades out alongside the hide animation.
        mask.DOFade(0, 0.3f);
        yield return new WaitForSeconds(hideAnimDuration);
        anim.enabled = false;
        container.SetActive(false);

        base.Close(null);
    }

    public void OnBtnPreviousClick()
    {
        // No bound check here; this relies on btnPre being hidden at page 0.
        _page--;
        SetBtnActiveAndTitle();
        imgMgr.MoveContent(_page);
    }

    public void OnBtnNextClick()
    {
        _page++;
        SetBtnActiveAndTitle();
        imgMgr.MoveContent(_page);
    }

    private void SetBtnActiveAndTitle()
    {
        btnPre.SetActive(_page > 0);
        // With PagesCount 5, pages run 0 to 4 and next shows only on pages 0 to 3.
        btnNext.SetActive(_page < HandbookMgr.Instance.PagesCount - 1);
        // Scene assets are looked up one-based, so page 0 shows the name of scene 1.
        SceneAsset sceneAsset = AssetBundleManager.GetSceneAsset(_page + 1);
        title.text = sceneAsset.SceneName;
    }

    public void OnBtnShareLClick()
    {
        // The left button shares with toAll false and the right button with toAll true.
        StartCoroutine(Share(false));
    }

    public void OnBtnShareRClick()
    {
        StartCoroutine(Share(true));
    }

    private IEnumerator Share(bool toAll)
    {
        // A temporary orthographic camera placed 500 units up, clearing depth only, draws the
        // capture.
        Camera camera = new GameObject().AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.Depth;
        camera.orthographic = true;
        camera.depth = -1;
        camera.transform.position = Vector3.up * 500;

        Canvas graphicHolder = new GameObject().AddComponent<Canvas>();
        graphicHolder.transform.SetParent(camera.transform, false);
        graphicHolder.renderMode = RenderMode.ScreenSpaceCamera;
        graphicHolder.worldCamera = camera;

        // A copy of the current page is rendered, so the page on screen is left unchanged.
        Transform page = GameObject.Instantiate(imgMgr.CurPage).transform;
        page.SetParent(graphicHolder.transform, false);
        (page as RectTransform).anchoredPosition = Vector2.zero;

        // The watermark template stays inactive after OnStart; Show activates only this clone.
        UIHandbookWartermark tmp = GameObject.Instantiate(waterMark).GetComponent<UIHandbookWartermark>();
        tmp.transform.SetParent(page, false);
        tmp.Show();

        // A fixed 452x715 target with no depth buffer sets the size of the saved image.
        RenderTexture rt = new RenderTexture(452, 715, 0);

        camera.targetTexture = rt;
        camera.Render();

        yield return new WaitForEndOfFrame();

        // Read pixels
        RenderTexture.active = rt;
        Rect regionToReadFrom = new Rect(0, 0, rt.width, rt.height);
        // RGB24 drops alpha from the captured image.
        Texture2D shot = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        shot.ReadPixels(regionToReadFrom, 0, 0);
        shot.Apply();

        MonoSingleton<ShareImageMgr>.Instance.SaveCaptureImage(shot.EncodeToPNG(), TencentShareType.HandBook);

        //Release
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(shot);
        Destroy(rt);
        Destroy(camera.gameObject);

        // On Tencent the saved image is shared; on other platforms a two-second tip reports that
        // it was saved.
        if (Global.platform == Platform.Tencent)
        {
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.HandBook, this.ShareCallBack, toAll);
        }
        else
        {
            TopTip.Show(Language.GetText("FacebookShare.save.Succe", true), 2);
        }
    }


    private void ShareCallBack(FriendShareResult result)
    {
    }

}
