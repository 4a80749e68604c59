/*
 * Shows one selectable friend row. SetData fills in the nickname, head image, source icon and
 * union info, and clicking the row flips its toggle and reports the friend's uid. While enabled,
 * the row also follows a select-all event that carries a bool.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIQuietMessageListItem : MonoBehaviour
{
    [SerializeField] Toggle _selectToggle;
    [SerializeField] Text _unionNameText;
    [SerializeField] Image _unionFlagImage;
    [SerializeField] HeadImage _headImage;
    [SerializeField] NickAndIconsUtil _nick;
    [SerializeField] FriendSrcIcon _srcIcon;
    [SerializeField] Button _itemBtn;

    FriendData _friendData;
    public UnityEngine.Events.UnityAction<string> OnSelectClick { get; set; }
    void Awake()
    {
        _itemBtn.onClick.AddListener(OnItemClick);
    }

    void OnEnable()
    {
        EventCenter.AddListener("OnUIQuietMessageListSelectAllChange", OnSelectAll);

    }

    void OnDisable()
    {
        EventCenter.RemoveListener("OnUIQuietMessageListSelectAllChange", OnSelectAll);


    }

    void OnSelectAll(object obj)
    {
        // Sets the toggle only; unlike OnItemClick, it does not call OnSelectClick.
        _selectToggle.isOn = (bool)obj;
    }


    public void SetData(FriendData friendData, bool isSelect)
    {
        _friendData = friendData;

        //昵称
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(_friendData.name, 6);
        nickInfo.SetVipStatus(_friendData.isVip, true, false);
        nickInfo.SetSex(_friendData.sex);
        _nick.Init(nickInfo);
        //头像
        _headImage.SetHead(_friendData.headUrl, null);

        _srcIcon.SetIcon(_friendData);

        _selectToggle.isOn = isSelect;
        // The union name and flag are set only when there is a family name, and the name text
        // object is hidden otherwise; e.g. an empty familyName leaves the flag sprite as it was.
        if (!string.IsNullOrEmpty(friendData.familyName))
        {
            _unionNameText.text = Utils.ShortenNick(friendData.familyName, 6);
            _unionFlagImage.sprite = Global.GetUnionFlag(friendData.familyIcon);
        }
        _unionNameText.gameObject.SetActive(!string.IsNullOrEmpty(friendData.familyName));
    }

    public void OnItemClick()
    {
        // OnSelectClick gets the uid as a string after the flip, so the listener sees the new
        // state.
        _selectToggle.isOn = !_selectToggle.isOn;
        if (OnSelectClick != null)
        {
            OnSelectClick(_friendData.uid.ToString());
        }
    }

}
