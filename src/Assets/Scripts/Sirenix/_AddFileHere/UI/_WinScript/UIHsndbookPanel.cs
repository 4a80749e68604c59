/*
 * Holds per-island handbook state and the parts of the handbook screen. HandbookData turns JSON
 * into a lit flag, a localized lit-time string and curse reward progress. HandbookImgMgr
 * instantiates page prefabs side by side under one root and scrolls by moving that root.
 * HandbookItem is one tappable entry that shows a role sprite or a lock and reports its island id.
 * Show and MoveContent pick children by page number, so the requested page must already exist,
 * which IsPagesFilled signals once every page is placed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 图鉴数据
/// </summary>
public class HandbookData
{
    public string LightTime { get; private set; }
    public bool IsLighten { get; private set; }

    private RewardStatus _curseStatus;
    private int _curseCompleteLevel;

    /// <summary>
    /// Leaves LightTime null and IsLighten false.
    /// </summary>
    public HandbookData()
    {
        _curseStatus = RewardStatus.CanNotGet;
        _curseCompleteLevel = 0;
    }

    public HandbookData(LitJson.JsonData json)
    {
        IsLighten = false;
        LightTime = JsonUtils.GetString(json, "lightTime");
        // The string "0" marks an unlit entry. Any other value is wrapped in the localized
        // awake-time text.
        if(!LightTime.Equals("0"))
        {
            IsLighten = true;
            LightTime = string.Format(Language.GetText("UI.Handbook.awakeTime"), LightTime);
        }
        _curseStatus = (RewardStatus)JsonUtils.GetInt(json, "curseStatus");
        _curseCompleteLevel = JsonUtils.GetInt(json, "curseLv");
    }

    /// <summary>
    /// 点亮图鉴
    /// </summary>
    public void Light(LitJson.JsonData json)
    {
        // Takes the raw time from the reply and formats it the same way as the JSON constructor.
        LightTime = string.Format(Language.GetText("UI.Handbook.awakeTime"), JsonUtils.GetString(json, "lightTime"));
        IsLighten = true;
    }

    /// <summary>
    /// 计算点亮字符串
    /// </summary>
    public void SetupLightTime(string timeString)
    {
        // Stores the string as given, with no localization.
        LightTime = timeString;
    }

    public int GetCurseCompleteLevel()
    {
        // The completed level counts only once the curse reward is claimed. Otherwise it reads as
        // 0.
        if (_curseStatus != RewardStatus.HasGot)
            return 0;
        return _curseCompleteLevel;
    }

    public void RefreshCurseInfo(RewardStatus status, int completeLevel)
    {
        _curseStatus = status;
        _curseCompleteLevel = completeLevel;
    }
}

/// <summary>
/// 图鉴图片管理器
/// </summary>
public class HandbookImgMgr : MonoBehaviour
{
    public bool IsPagesFilled { get; private set; }
    public GameObject CurPage { get; private set; }

    [SerializeField]
    private Material material;
    [SerializeField]
    private RectTransform _root;
    [SerializeField]
    private float _shineSpeed = 1;

    public void OnLoadABCallBack(GameObject[] pages)
    {
        CoroutineProxy.Start(InitPages(pages));
    }

    IEnumerator InitPages(GameObject[] pages)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // Waits one frame before each instantiation, spreading the cost over frames.
            // IsPagesFilled turns true only after the last page.
            yield return null;
            RectTransform page = Instantiate(pages[i]).transform as RectTransform;
            page.SetParent(_root, false);
            // Page i sits at x = 497.2 × i, so page 2 is at 994.4.
            page.anchoredPosition = new Vector2(497.2f * i, 0);
        }
        IsPagesFilled = true;
    }

    public void Show(int page)
    {
        CurPage = _root.GetChild(page).gameObject;
        // The root moves by the negative offset so the chosen page lands at the origin: page 2
        // moves it to −994.4.
        _root.anchoredPosition = new Vector2(-497.2f * page, 0);
        if (_shineSpeed <= 0)
            _shineSpeed = 1;
        for (int i = 0, count = _root.childCount; i < count; i++)
        {
            // Every child gets the material, so each child must carry a HandbookPage component.
            _root.GetChild(i).GetComponent<HandbookPage>().SetImgsColor(material);
        }
    }

    public void MoveContent(int page)
    {
        CurPage = _root.GetChild(page).gameObject;
        // CurPage changes at once, while the 0.3-second slide runs and input stays disabled until
        // the tween ends.
        Tween tween = _root.DOAnchorPosX(-497.2f * page, 0.3f);
        GameStateUtils.DisableInputUntil(tween);
    }
}

/// <summary>
/// 图鉴图片
/// </summary>
public class HandbookItem : MonoBehaviour
{
    public int IslandId { get; private set; }
    public void Init(int index, System.Action<int> onClick, Sprite role = null)
    {
        IslandId = index;
        _onClick = onClick;
        _lock.SetActive(role == null);
        _role.gameObject.SetActive(role != null);
        if (role != null)
        {
            _role.sprite = role;
            _role.SetNativeSize();
            // Scales the sprite so its shorter side becomes 93. A 186×120 sprite gives a scale of
            // 120/93 ≈ 1.29 and ends near 144×93.
            float scale = Mathf.Min(_role.preferredHeight, _role.preferredWidth) / 93f;
            _role.rectTransform.sizeDelta /= scale;
        }
        // The focus frame starts on the player's current island.
        _focus.SetActive(IslandId == Global.islandData.islandId);
        _notice.SetActive(HandbookMgr.Instance.CanLighten(IslandId));
    }

    public void LoseFocus()
    {
        _focus.SetActive(false);
    }

    public void ShowFocus()
    {
        _focus.SetActive(true);
    }

    public void OnClick()
    {
        if (_onClick != null)
            _onClick(IslandId);
    }

    private System.Action<int> _onClick;

    #region Inspector

    [SerializeField]
    private Image _role;
    [SerializeField]
    private GameObject _lock;
    [SerializeField]
    private GameObject _focus;
    [SerializeField]
    private GameObject _notice;

    #endregion
}
