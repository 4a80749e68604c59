/*
 * Shows one wire of a bomb message in room chat and sends a click on it as a defuse attempt. Awake
 * finds the Button, Flag and Name children by name. SetStatus must then be called by the owning
 * message with bomb data, because OnClickButton does nothing while _bombData is null. _index picks
 * which line of the bomb this row shows and is also the index sent to DefuseBomb.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class RoomChatBombLine : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector; it picks the line info read in SetStatus and is passed to DefuseBomb,
    /// so each row of one message needs a different value.
    /// </summary>
    [SerializeField]
    private int _index = 0;

    private Transform _transform;
    private Button _button;
    private Image _flagImage;
    private Text _cutterNameText;

    private CarnivalBombData _bombData;
    private BombLineInfo _lineInfo;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;

        // Children are matched by exact name; a child that is absent leaves its field null, and
        // SetStatus uses _flagImage and _cutterNameText without null checks.
        for (int i = 0, max = _transform.childCount; i < max; i++)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Button":
                    _button = child.GetComponent<Button>();
                    _button.onClick.AddListener(OnClickButton);
                    break;

                case "Flag":
                    _flagImage = child.GetComponent<Image>();
                    break;

                case "Name":
                    _cutterNameText = child.GetComponent<Text>();
                    break;

                default:
                    break;
            }
        }
    }

    public void SetStatus(CarnivalBombData bombData, bool hasInvalid, Sprite cutRightSprite, Sprite cutWrongSprite)
    {
        _bombData = bombData;
        _lineInfo = _bombData.GetLineInfo(_index);

        // Locked when the whole bomb is marked invalid or when this line is no longer NotCut, so
        // only uncut lines of a live bomb stay clickable.
        Utils.SetButtonLocked(_button, hasInvalid || _lineInfo.Status != BombLineStatus.NotCut, true);

        // A status other than these three leaves the flag and name as they were.
        switch (_lineInfo.Status)
        {
            case BombLineStatus.NotCut:
                _flagImage.gameObject.SetActive(false);
                _cutterNameText.text = string.Empty;
                break;

            case BombLineStatus.CutRight:
                _flagImage.gameObject.SetActive(true);
                _flagImage.sprite = cutRightSprite;
                _flagImage.SetNativeSize();
                _cutterNameText.text = _lineInfo.GetShowCutterName();
                break;

            case BombLineStatus.CutWrong:
                _flagImage.gameObject.SetActive(true);
                _flagImage.sprite = cutWrongSprite;
                _flagImage.SetNativeSize();
                _cutterNameText.text = _lineInfo.GetShowCutterName();
                break;
        }
    }

    private void OnClickButton()
    {
        if (_bombData == null)
        {
            return;
        }

        // A player who has already cut gets a tip instead of a request: the bomb's owner sees the
        // NoCountToDefuse text, anyone else sees the HasCut text.
        if (_bombData.HasSelfCut())
        {
            if (_bombData.OwnerUid == Global.userData.uid)
            {
                TopTip.Show(Language.GetText("Carnival.Bomb.Tips.NoCountToDefuse"));
            }
            else
            {
                TopTip.Show(Language.GetText("Carnival.Bomb.RoomChatTips.HasCut"));
            }

            return;
        }

        // Runs as a coroutine on this row, so deactivating the row's GameObject stops the request
        // coroutine.
        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.DefuseBomb(_bombData, _index));
    }
}
