/*
 * Shows a bomb-help chat message: the viewer's remaining cut count, a status line and a list of
 * RoomChatBombLine rows. SetItem binds the bomb data and asks for its details once if they are not
 * checked yet. It also starts a refresh loop that runs once per second while the bomb counts down
 * and ends itself on any other status. While enabled, a "CarnivalBombDefuseResult" event for the
 * same bomb object triggers an immediate refresh. _refreshStatusCoroutine keeps two refresh loops
 * from running at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIChatBombMsg : UIChatMsgBase
{
    [SerializeField]
    private Sprite _cutRightSprite;

    [SerializeField]
    private Sprite _cutWrongSprite;

    [SerializeField]
    private Text _leftCountText;

    [SerializeField]
    private Text _bombStatusText;

    [SerializeField]
    private List<RoomChatBombLine> _bombLineList = new List<RoomChatBombLine>();
    
    private RoomChatMsg _msg;

    private CarnivalBombData _bombData;
    /// <summary>
    /// Non-null while a refresh loop runs. OnDisable clears it because Unity stops a component's
    /// coroutines when it is disabled, which lets OnEnable start a new loop.
    /// </summary>
    private Coroutine _refreshStatusCoroutine = null;

    public void SetItem(CarnivalBombData bomb)
    {
        _bombData = bomb;

        if (!_bombData.HasCheck)
        {
            StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.CheckBombDetail(_bombData, false));
        }
        
        // If SetItem is called again while a loop runs, no second loop starts; the running one
        // reads the new _bombData on its next tick.
        if (_refreshStatusCoroutine == null)
        {
            _refreshStatusCoroutine = StartCoroutine(RefreshStatus());
        }
    }

    private void OnEnable()
    {
        EventCenter.AddListener("CarnivalBombDefuseResult", OnBombStatusChange);
        
        // When enabled before SetItem, the loop finds _bombData null, SetStatus returns false, and
        // the coroutine ends at once.
        if (_refreshStatusCoroutine == null)
        {
            _refreshStatusCoroutine = StartCoroutine(RefreshStatus());
        }
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("CarnivalBombDefuseResult", OnBombStatusChange);
        _refreshStatusCoroutine = null;
    }
    
    private IEnumerator RefreshStatus()
    {
        // One WaitForSeconds is reused for every tick instead of being allocated each second.
        WaitForSeconds delayInstance = new WaitForSeconds(1.0f);
        bool needTick = SetStatus();
        while (needTick)
        {
            yield return delayInstance;
            needTick = SetStatus();
        }
        // Only reached once ticking stops; clearing the field lets a later SetItem or OnEnable
        // restart the loop.
        _refreshStatusCoroutine = null;
    }

    private void OnBombStatusChange(object args)
    {
        CarnivalBombData bombResult = args as CarnivalBombData;
        // Compared by reference, so only the exact data object this item shows gets refreshed.
        if (_bombData == null || _bombData != bombResult)
        {
            return;
        }
        
        SetStatus();
    }
    
    private bool SetStatus()
    {
        if (_bombData == null)
        {
            return false;
        }
        
        // The owner sees no count. Others see 0 if they have already cut and 1 otherwise; for
        // example, a viewer who has not cut sees the format filled with 1.
        _leftCountText.text = _bombData.OwnerUid == Global.userData.uid
            ? string.Empty
            : string.Format(Language.GetText("Carnival.Bomb.RoomChatTips.LeftCutCount"), _bombData.HasSelfCut() ? 0 : 1);
        
        // None, Booming and Defusing lock all lines and return false, which ends ticking. Any
        // other status is shown as a countdown from LeftSecond, leaves only cut lines locked, and
        // returns true to keep the loop going.
        switch (_bombData.Status)
        {
            case BombStatus.None:
            {
                SetLineStatus(true);
                _bombStatusText.text = Language.GetText("Carnival.Bomb.StatusRoomChat.None");
                return false;
            }

            case BombStatus.Booming:
            {
                SetLineStatus(true);
                _bombStatusText.text = Language.GetText("Carnival.Bomb.StatusRoomChat.Boom");
                return false;
            }

            case BombStatus.Defusing:
            {
                SetLineStatus(true);
                _bombStatusText.text = Language.GetText("Carnival.Bomb.StatusRoomChat.Defuse");
                return false;
            }

            default:
            {
                SetLineStatus(false);
                _bombStatusText.text = string.Format(Language.GetText("Carnival.Bomb.StatusRoomChat.CountDown"),
                    Utils.GetCountdownString(_bombData.LeftSecond));
                return true;
            }
        }
    }

    private void SetLineStatus(bool hasBombInvalid)
    {
        for (int i = 0, max = _bombLineList.Count; i < max; i++)
        {
            _bombLineList[i].SetStatus(_bombData, hasBombInvalid, _cutRightSprite, _cutWrongSprite);
        }
    }
}
