/*
 * One skin slot in the wheel skin list. The window fills it through a SetItem overload: full
 * details for an unlocked skin, or only an id for a locked one. SetupItem then draws the icon,
 * text, highlight and new badge. Clicking an unlocked, unselected slot clears its new flag and
 * broadcasts its id; every enabled item and the window receive it, so each item highlights only
 * when the id is its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XLua;
using pb;

public class UIWheelSkinItem : MonoBehaviour
{
    [SerializeField]
    private Image _iconImage;
    [SerializeField]
    private Text _desciptionText;
    [SerializeField]
    private Image _selectedImage;
    [SerializeField]
    private GameObject _noticeGO;

    private int _id;
    private bool _unlock = false;
    private bool _isSelect = false;
    /// <summary>
    /// Null for locked skins, which the checks below rely on.
    /// </summary>
    private WheelSkinDetail _data;
    private pb.WheelFilesConfig _config;

    private void Awake()
    {
        var btn = transform.FindChild("Icon").GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        EventCenter.AddListener("OnSelectedWheelIcon", new UnityAction<object>(OnSelect));
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("OnSelectedWheelIcon", new UnityAction<object>(OnSelect));
    }

    public void SetItem(WheelSkinDetail data, bool isCurrent)
    {
        _id = data.Id;
        _unlock = true;
        _data = data;
        SetupItem(isCurrent);
    }

    public void SetItem(int id, bool isCurrent)
    {
        _id = id;
        _unlock = false;
        _data = null;
        SetupItem(isCurrent);
    }

    private void SetupItem(bool isSelect)
    {
        _config = MonoSingleton<WheelSkinMgr>.Instance.GetConfig(_id);
        SetIcon();
        SetDescriptionText();
        SetSelected(isSelect);
        _noticeGO.SetActive(_data != null && _data.isNew);
    }

    /// <summary>
    /// The default skin shows a fixed label; locked skins and skins without a time limit show their
    /// configured description; the rest show remaining time.
    /// </summary>
    private void SetDescriptionText()
    {
        if (MonoSingleton<WheelSkinMgr>.Instance.NormalSkinId == _id)
        {
            _desciptionText.text = Language.GetText("WheelSkin.default");
            return;
        }
        if (!_unlock || _data == null || !_data.HasTimeLimit())
        {
            _desciptionText.text = MonoSingleton<WheelSkinMgr>.Instance.GetDescById((int)_config.id);
            return;
        }
        _desciptionText.text = _data.LeftTimeText();
    }

    private void SetIcon()
    {
        StartCoroutine(PropertyUtils.SetPropertyIcon(_iconImage, "wheelSkin", _id));
        Utils.SetImageGreyStatus(_iconImage, _unlock);
    }

    private void SetSelected(bool isSelect)
    {
        _isSelect = isSelect;
        // The highlight needs both selection and unlock, so a locked current skin stays
        // unhighlighted.
        _selectedImage.enabled = _isSelect && _unlock;
    }

    private void OnClick()
    {
        // Clicking the selected item again sends no event.
        if (_isSelect)
        {
            return;
        }
        if (!_unlock || _data == null)
        {
            TopTip.Show(Language.GetText("WheelSkin.locked"));
            return;
        }
        if (_data.isNew)
        {
            MonoSingleton<WheelSkinMgr>.Instance.skinData.SetSkinUnNew(_data);
            _noticeGO.SetActive(false);
        }
        EventCenter.Invoke("OnSelectedWheelIcon", (object)_id);
    }

    private void OnSelect(object index)
    {
        SetSelected((int)index == _id);
    }
}
