/*
 * Shows the panel for an unlocked feature: a Spine role figure wearing the feature's sprite, with
 * its name image, star count and script text. The data is the manager's current unlock, or the
 * entry for an id passed on open. The text block stays hidden and appears 0.3 seconds after the
 * figure.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;


public class UIFucUnlock : UIWin {
    /// <summary>
    /// For sub game usage, and uncertainty of need
    /// force to make the same clothes with act's role
    /// </summary>
    public const string RoleSlot = "juese";
    public const string TextSlot = "wenzi";
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private GameObject _spineGo;
    private AttachSpriteToSpine _unlockAttacher;
    private ObjectCache _roleAssets;
    [SerializeField]
    LocalizationSprite _unlockNameImg;
    [SerializeField]
    LocalizationSprite _unlockDescImg;
    [SerializeField]
    GameObject _unlockStarGo;
    [SerializeField]
    Text _unlockStar;
    [SerializeField]
    Text _unlockScript;
    [SerializeField]
    CanvasGroup _uiCanvas;

    [SerializeField]
    private List<string> _animationList = new List<string>();
    private FucUnlockData _data;

    protected override void OnAwake() {
        // Default entry, replaced in OnOpen when an id string is passed.
        _data = FucUnlockMgr.Instance.curUnlockData;
        _roleAssets = transform.Find("RoleAssets").GetComponent<ObjectCache>();
        _unlockAttacher = _spineGo.GetComponentInChildren<AttachSpriteToSpine>();
        this._closeBtn.onClick.AddListener(Close);
        SetMaskAlpha(0.75f);
    }

    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        if (openParams != null) {
            // The open parameter must be a feature id string; any other type makes this cast
            // throw.
            string params_id = (string) openParams;
            _data = FucUnlockMgr.Instance.GetUnlockDataById(params_id);
        }

        // role spine parts
        _spineGo.SetActive(true);
        // The role sprite is looked up in the RoleAssets cache by feature id and attached to the
        // juese slot.
        _unlockAttacher.Attach(_roleAssets.GetSprite(_data.id), RoleSlot, 1f);
        _unlockAttacher.PlayAnimationList(_animationList, true);
        SetSpirteAndText();
    }

    void SetSpirteAndText()
    {
        _uiCanvas.gameObject.SetActive(false);
        // Keys are built from the id, e.g. id pet gives pet_unlockId here and FucUnlock.script.pet
        // for the script text.
        _unlockNameImg.SetSprite(_data.id + "_unlockId", true);
        _unlockDescImg.SetSprite("star_unlock", true);
        _unlockStar.text = _data.star.ToString();
        if (Global.IsInternationalVersion)
        {
            _unlockStarGo.transform.localPosition = new Vector3(20, 15);
            _unlockStar.transform.localPosition = new Vector3(-128, -30);
        }
        else
        {
            _unlockStarGo.transform.localPosition = new Vector3(55, 0);
            _unlockStar.transform.localPosition = new Vector3(-215, -20);
        }
        _unlockScript.text = Language.GetText("FucUnlock.script." + _data.id, true);
        // The canvas was hidden at the top of this method, so it appears only after the
        // coroutine's delay.
        StartCoroutine(UIShow());
    }

    IEnumerator UIShow()
    {
        yield return new WaitForSeconds(0.3f);
        _uiCanvas.gameObject.SetActive(true);
    }
}
