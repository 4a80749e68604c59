/*
 * Fills one recommended-player row from a RelationData and sends a friend application when the add
 * button is pressed. The button is locked once the application succeeds, or from the start if the
 * record already has the recommendApply status.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyRecommend : MonoBehaviour
{
    [SerializeField] private NickAndIconsUtil _nick;
    [SerializeField] private Text _lv;
    [SerializeField] private Text _descText;
    [SerializeField] private HeadImage _head;
    [SerializeField] private Button _btnAdd;

    RelationData _data;

    private void Awake()
    {
        _btnAdd.onClick.AddListener(OnBtnAddClick);
    }

    public void Init(RelationData data)
    {
        _data = data;

        _head.SetHead(data.headUrl, null);

        _lv.text = data.star.ToString();

        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(data.nick, 4);
        info.SetVipStatus(data.isVIP);
        info.SetSex(data.sex);
        _nick.Init(info);

        // Starts locked for recommendApply, the same locked state that a successful application
        // sets.
        Utils.SetButtonLocked(_btnAdd, data.status == RelationData.inviteStatus.recommendApply);

        _descText.text = data.RecommendText;
    }

    void OnBtnAddClick()
    {
        // On failure the button stays unlocked so it can be pressed again; the uid comes from the
        // last Init.
        MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(_data.uid, FriendType.Search, true, true, (succ) =>
        {
            if (succ)
            {
                Utils.SetButtonLocked(_btnAdd, true);
            }
        }, false);
    }
}
