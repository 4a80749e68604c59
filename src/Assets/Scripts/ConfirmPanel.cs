/*
 * A reusable confirmation popup, loaded once through an asset request and then kept as a static
 * instance. Callers run Show with a ConfirmParms, which sets the message, the confirm button, the
 * share toggle and one icon per message key, then opens the popup. Each time it is enabled outside
 * a guide, a five-second timer confirms on its own. Confirming runs either the share callback or
 * the confirm callback, then hides the popup and removes the icons. A detail overlay lists each
 * message entry using pooled rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class ConfirmPanel : MonoBehaviour
{

    static ConfirmPanel mInstance;
    /// <summary>
    /// Kept so the loaded prefab can be unloaded when the panel is destroyed.
    /// </summary>
    static GameAssetRequest request;

    public static ConfirmPanel Instance { get { return mInstance; } }

    public ConfirmContent content;
    public RectTransform main;
    public Button confirmButton;
    public ShareToggle shareToggle;
    public Transform msgIcons;
    public GameObject detailPrefab;

    ConfirmParms mParms;
    Popup popup;

    CanvasGroup detail;
    ObjectPool detailPool;

    bool mVisible;

    void Awake()
    {
        confirmButton.onClick.AddListener(OnConfirm);
        popup = GetComponent<Popup>();
        popup.isPopup = false;
        detail = transform.FindChild("detail").GetComponent<CanvasGroup>();
        detail.gameObject.SetActive(false);
        detailPool = new ObjectPool(detailPrefab, 3, true);
    }

    void OnEnable()
    {
        if(GuideMgr.Instance.IsGuideing) {
            return;
        }

        StartCoroutine(AutoHide());
    }

    /// <summary>
    /// Clears OnShare first so that OnConfirm cannot take its share branch, which needs a non-null
    /// OnShare. The auto-close therefore always runs the confirm path.
    /// </summary>
    IEnumerator AutoHide()
    {
        float start = Time.time;
        // Waits until more than five seconds of Time.time have passed.
        while (Time.time - start <= 5)
        {
            yield return null;
        }
        mParms.OnShare = null;
        OnConfirm();
    }

    void OnDestroy()
    {
        request.Unload();
    }

    /// <summary>
    /// show and popups
    /// </summary>
    public static IEnumerator Show(ConfirmParms parms)
    {
        // Only the first call loads and instantiates the prefab. Later calls reuse the same
        // instance.
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI/ConfirmPanel");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            var inst = GameObject.Instantiate(prefab);
            mInstance = inst.GetComponent<ConfirmPanel>();
        }
        mInstance.SetParms(parms);
        mInstance.ShowInternal();
    }

    public void SetParms(ConfirmParms parms)
    {
        // The global switch overrides whatever showShare the caller passed.
        if(Global.IsHideShareEntry) {
            parms.showShare = false;
        }
        mParms = parms;
        content.SetContent(parms.content, null);
        confirmButton.gameObject.SetActive(parms.showConfirm);
        shareToggle.Init(parms.shareType, parms.showShare);

        // With no messages, the icon row is hidden and no icons are created.
        if (mParms.msgs == null || mParms.msgs.Count <= 0)
        {
            msgIcons.gameObject.SetActive(false);
            return;
        }
        else
        {
            msgIcons.gameObject.SetActive(true);
        }

        Image icon;
        // One icon per key, all placed at the same anchored position. Hide destroys them.
        foreach (var key in mParms.msgs.Keys)
        {
            icon = new GameObject("Icon").AddComponent<Image>();
            icon.transform.SetParent(msgIcons, false);
            icon.sprite = Global.assets.petAndPropIcon.GetSprite(key);
            icon.SetNativeSize();
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-0.5f, -2);
        }
    }

    public void ShowInternal()
    {
        // A repeated call while the popup is visible does not replay the show animation.
        if (mVisible) return;
        mVisible = true;
        CoroutineProxy.Start(popup.Show());
        detail.alpha = 0;
    }

    public IEnumerator Hide()
    {
        if (mVisible)
        {
            mVisible = false;
            // Cleanup waits until the popup's hide animation has finished.
            yield return popup.Hide();
            GuideMgr.Instance.RemoveTarget(GuideTargetID.ConfirmButton);

            detailPool.Recycle();
            for (int i = msgIcons.childCount - 1; i >= 0; i--)
            {
                Destroy(msgIcons.GetChild(i).gameObject);
            }

        }
    }

    public void OnShare()
    {
        if (mParms.OnShare != null)
        {
            try
            {
                mParms.OnShare();
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
        CoroutineProxy.Start(Hide());
    }

    public void OnConfirm()
    {
        // The toggle state is saved only when the toggle was shown.
        if (mParms.showShare) {
            shareToggle.SaveToggleStatus();
        }

        // For example, with the toggle on, showShare true and OnShare set, only OnShare runs and
        // it hides the popup itself. OnConfirm is not called and protect info is not cleared.
        if (shareToggle.IsOn && mParms.showShare && mParms.OnShare != null)
        {
            OnShare();
        }
        else
        {
            if (mParms.OnConfirm != null)
            {
                try
                {
                    mParms.OnConfirm();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.StackTrace);
                }
            }
            CoroutineProxy.Start(Hide());
            MonoSingleton<AttackMgr>.Instance.ClearProtectInfo();
        }
    }

    public void OnBtnDetailClick()
    {
        if(mParms.msgs != null && mParms.msgs.Count > 0 && mParms.showDetailEnable)
        {
            detail.gameObject.SetActive(true);
            detail.DOFade(1, 0.3f);
            // If rows are already present, the overlay only fades in and no rows are added.
            if(detail.transform.GetChild(0).childCount > 0)
            {
                return;
            }
            GameObject msgDetail;
            foreach(var key in mParms.msgs.Keys)
            {
                msgDetail = detailPool.Retrive();
                msgDetail.GetComponent<ConfirmPanelDetail>().Init(Global.assets.petAndPropIcon.GetSprite(key), mParms.msgs[key]);
                msgDetail.transform.SetParent(detail.transform.GetChild(0), false);
            }
        }
    }

    public void CloseDetaile()
    {
        detail.DOFade(0, 0.3f).OnComplete(() =>
        {
            detail.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Returns false until the first Show has created the instance.
    /// </summary>
    public static bool Visible { get { if (Instance == null) return false; return Instance.mVisible; } }
}

public class ConfirmPanelDetail : MonoBehaviour {

    Image icon;
    Text content;

	/// <summary>
	/// Expects child objects named icon and content.
	/// </summary>
	void Awake () {

        icon = transform.FindChild("icon").GetComponent<Image>();
        content = transform.FindChild("content").GetComponent<Text>();

    }

    public void Init(Sprite sprite, string msg)
    {
        icon.sprite = sprite;
        icon.SetNativeSize();
        content.text = msg;
    }
}
