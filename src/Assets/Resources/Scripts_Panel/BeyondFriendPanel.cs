/*
 * Plays a ranking-change reveal. On open it fills three rank rows from the controller's rank data.
 * A coroutine chain then plays the header Spine animations and slides the rows in from the left.
 * It pops up the arrows, triggers an Animator state chosen by the data, swaps the rank labels,
 * plays an effect on the rising row, and finally scales in the confirm button and share toggle.
 * ResetUI runs on awake and again on close, so every open starts from the same hidden layout.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Spine.Unity;
using XLua;

[Hotfix]
public class BeyondFriendPanel : UIWin
{
	[SerializeField]
	private Button _sureButton;
	[SerializeField]
	private ShareToggle _shareToggle;
    [SerializeField]
    private Animator _friendAnimator;
    [SerializeField]
    private SkeletonGraphic _topskeleton;
    [SerializeField]
    private SkeletonGraphic _topsBgkeleton;
    [SerializeField]
    private SkeletonGraphic _friendSkeleton;

    [SerializeField]
    private BeyondFriendRankItem[] _friendItemList;
    /// <summary>
    /// Rows that get the up and down arrows; InitFriendRankItemList sets them and ResetUI clears
    /// them.
    /// </summary>
    private BeyondFriendRankItem _upRankItem;
    private BeyondFriendRankItem _downRankItem;
    /// <summary>
    /// Name of the Animator state to trigger, picked by InitFriendRankItemList for the current rank
    /// case.
    /// </summary>
    private string _playAnimatorName = string.Empty;
    private Vector3 _firstItemPos;
    

    private List<BeyondFriendRankData> _rankData = new List<BeyondFriendRankData>();
    
    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
        ResetUI();
    }

    private void InitUI()
    {
        _popup = gameObject.GetComponent<Popup>();
        _sureButton.onClick.AddListener(OnSureClick);
		_shareToggle.transform.parent.gameObject.SetActive(!Global.IsHideShareEntry);
        // Read before ResetUI first runs, so the stacking origin is the first row's position as
        // laid out in the scene.
        _firstItemPos = _friendItemList[0].transform.localPosition;
        _shareToggle.Init(TencentShareType.BeyondFriend, true);
        
    }

    private void ResetUI()
    {
        _friendAnimator.enabled = false;
        _friendSkeleton.enabled = false;
        for (int i = 0; i < _friendItemList.Length; i++)
        {
            _friendItemList[i].gameObject.SetActive(false);
            // Rows are stacked 137 units apart, so row 2 sits 274 below row 0. The x is then
            // forced to -110 so that DoScale can slide each row in to x = 0.
            _friendItemList[i].transform.localPosition = _firstItemPos + new Vector3(0, -i * 137, 0);
            var temp = _friendItemList[i].transform.localPosition;
            _friendItemList[i].transform.localPosition = new Vector3(-110, temp.y, temp.z);
            _friendItemList[i].Resetdata();
        }
        // Button and toggle stay at zero scale, and so unseen, until ShowButtonOrToggle scales
        // them back to 1.
        _sureButton.transform.parent.localScale = Vector3.zero;
        _shareToggle.transform.localScale = Vector3.zero;
        _friendSkeleton.gameObject.SetActive(false);
        _upRankItem = null;
        _downRankItem = null;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        InitFriendRankItemList();
        // Rows must hold their data before the sequence starts, because ShowFriendItem reads the
        // up and down rows chosen here.
        StartCoroutine(ShowAllInfo());
    }

    private IEnumerator ShowAllInfo()
    {
        ShowTopSkeleton();
        ShowTopBgSkeleton();
        AudioPlayer.Play("BeyondFriendTop.mp3");
        yield return new WaitForSeconds(0.3f);
        yield return ShowItemFormLeft();
        yield return new WaitForSeconds(0.2f);
        yield return ShowFriendItem();
    }

    private IEnumerator ShowItemFormLeft()
    {
        for (int i = 0; i < _friendItemList.Length; i++)
        {
            // With exactly two entries only two rows appear. The third stays hidden and has no
            // data, so ChangeRank skips it by its activeSelf check.
            if (_rankData.Count == 2 && i == 2)
            {
                break;
            }
            else
            {
                _friendItemList[i].gameObject.SetActive(true);
                _friendItemList[i].DoScale();
                yield return new WaitForSeconds(0.08f);
            }
            
        }
        
    }

    private void InitFriendRankItemList()
    {
        _rankData = CSharpSingleton<BeyondFriendController>.Instance.GetRankData();
        BeyondFriendRankData myRankData = CSharpSingleton<BeyondFriendController>.Instance.GetMyRankData();
        // Each branch gives rows an explicit starting label; ChangeRank later replaces every shown
        // label with its entry's own rank. At least two entries are read, and the branches that
        // read index 2 need three.
        if (myRankData.rank == 1)
        {
            // Example: rank 1 with oldRank 2 swaps the top two rows. Row 0 shows entry 1 labelled
            // 1 and row 1 shows entry 0 labelled 2, and state Friend02 plays.
            if (myRankData.oldRank <= 2 || _rankData.Count == 2)
            {
                _friendItemList[0].InitData(_rankData[1], 1);
                _friendItemList[1].InitData(_rankData[0], 2);
                if (_rankData.Count > 2)
                    _friendItemList[2].InitData(_rankData[2], _rankData[2].rank);
                _downRankItem = _friendItemList[0];
                _upRankItem = _friendItemList[1];
                _downRankItem.SetArrow(false);
                _upRankItem.SetArrow(true);
                _playAnimatorName = "Friend02";
            }
            else
            {
                // oldRank above 2 with more than two entries: entry 0 starts in the third row
                // labelled 3 and rises, using state Friend03.
                _friendItemList[0].InitData(_rankData[1], 1);
                _friendItemList[1].InitData(_rankData[2], 2);
                _friendItemList[2].InitData(_rankData[0], 3);
                _downRankItem = _friendItemList[0];
                _upRankItem = _friendItemList[2];
                _downRankItem.SetArrow(false);
                _upRankItem.SetArrow(true);
                _playAnimatorName = "Friend03";
            }
        }
        else
        {
            // Not first: row 0 keeps entry 0. Rows 1 and 2 show entries 2 and 1, labelled with
            // entry 1's rank and the one after it, and state Friend01 plays.
            _friendItemList[0].InitData(_rankData[0], _rankData[0].rank);
            _friendItemList[1].InitData(_rankData[2], _rankData[1].rank);
            _friendItemList[2].InitData(_rankData[1], _rankData[1].rank+1);
            _downRankItem = _friendItemList[1];
            _friendItemList[1].SetArrow(false);
            _upRankItem = _friendItemList[2];
            _friendItemList[2].SetArrow(true);
            _playAnimatorName = "Friend01";
        }
    }

    private IEnumerator ShowFriendItem()
    {
        BeyondFriendRankItem UpItem = _upRankItem.GetComponent<BeyondFriendRankItem>();
        UpItem.ShowUp(true);
        BeyondFriendRankItem DownItem = _downRankItem.GetComponent<BeyondFriendRankItem>();
        DownItem.ShowUp(false);
        // Arrows get 0.6 s to pop before the Animator starts.
        yield return new WaitForSeconds(0.6f);
        AudioPlayer.Play("BeyondFriendAnimation.mp3");
        _friendAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID(_playAnimatorName));
        _friendAnimator.enabled = true;
        // ChangeRank waits 0.6 s on its own, so labels change 0.6 s into the Animator state while
        // this coroutine continues.
        StartCoroutine(ChangeRank());
        yield return new WaitForSeconds(0.8f);
        // The effect is reparented to the rising row on each open so it sits on that row, scaled a
        // little larger than it.
        _friendSkeleton.transform.SetParent(_upRankItem.transform);
        _friendSkeleton.transform.localPosition = Vector3.zero;
        _friendSkeleton.transform.localScale = new Vector3(1.05f, 1.1f, 1);
        _friendSkeleton.gameObject.SetActive(true);
        _friendSkeleton.enabled = true;
        _friendSkeleton.ChangeAnimation("animation", false);
        // Started before waiting on the effect, so the buttons appear while it is still playing.
        StartCoroutine(ShowButtonOrToggle());
        yield return _friendSkeleton.WaitForCompletion();
        _friendSkeleton.gameObject.SetActive(false);
    }

    private IEnumerator ChangeRank()
    {
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < _friendItemList.Length; i++)
        {
            BeyondFriendRankItem frItem = _friendItemList[i].GetComponent<BeyondFriendRankItem>();
            // Only shown rows are updated; a hidden row may have no data after Resetdata.
            if (frItem.gameObject.activeSelf)
            {
                frItem.ChangeRank();
            }
        }
    }

    private void ShowTopBgSkeleton()
    {
        StartCoroutine(ShowBgSkeleton(_topsBgkeleton));
    }

    private void ShowTopSkeleton()
    {
        StartCoroutine(ShowTopSkeleton(_topskeleton));
    }

	private IEnumerator ShowTopSkeleton(SkeletonGraphic skeleton)
	{
		skeleton.ChangeAnimation("BeyondFriend", false);
		skeleton.SetTime();
		// The one-shot intro finishes before the looping animation replaces it.
		yield return skeleton.WaitForCompletion();
		skeleton.ChangeAnimation("BeyondFriend_loop", true);
	}

    private IEnumerator ShowBgSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("animation", false);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("animation_loop", true);
    }

    private IEnumerator ShowButtonOrToggle()
    {
        // A zero wait still yields, so the scale-in begins on a later frame.
        yield return new WaitForSeconds(0);
        _sureButton.transform.parent.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.15f);
        // Toggle starts 0.15 s after the button, so the two overlap.
        _shareToggle.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    private void OnSureClick()
    {
        _shareToggle.ShareFriend(TencentCallBack);
    }

    private void TencentCallBack(FriendShareResult result)
    {
        // The panel closes whatever the share result is.
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Hides everything again so the next OnOpen replays from the start.
        ResetUI();
    }
}
