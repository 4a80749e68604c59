/*
 * Opens a reward window for a friend-related reward, using the BeyondFriendData passed in when the
 * window opens. It shows the friend's head and level, fills up to three reward slots, plays a
 * voice clip and starts two Spine animations that each play an intro once and then loop. The same
 * check picks the visible button and decides what a click does: the user's stars must reach the
 * data's level, and no UIIslandUpgrade request may be in flight. When the check passes, a click
 * submits a claim request; on success the window closes and the returned rewards are displayed.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;


public class BeyondFriendReward : UIWin
{
    [SerializeField] BeyondRewardItem[] _rewardList;
    [SerializeField] HeadImage _headImage;
    [SerializeField] Text _levelImage;
    [SerializeField] Text _contentText;
    [SerializeField] Button _okButton;
    [SerializeField] Button _rewardButton;
    [SerializeField] SkeletonGraphic _topskeleton;
    [SerializeField] SkeletonGraphic TopsBgkeleton;



    private BeyondFriendData _rewardData;
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // Without a payload the window opens unpopulated, because every later step reads
        // _rewardData.
        if (openParams == null)
        {
            return;
        }
        _rewardData = (BeyondFriendData)openParams;
        SetData();
        ShowInternal();
    }

    private void ShowTopSkeleton()
    {
        StartCoroutine(ShowTopSkeleton(_topskeleton));
    }

    /// <summary>
    /// Plays the one-shot intro to the end and then switches to the looping variant, so the loop
    /// only starts after the intro completes.
    /// </summary>
    private IEnumerator ShowTopSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("BeyondFriendReward", false);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("BeyondFriend_loop2", true);
    }

    private IEnumerator ShowBgSkeleton(SkeletonGraphic skeleton)
    {
        skeleton.ChangeAnimation("animation", false);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("animation_loop", true);
    }

    private void ShowInternal()
    {
        SetText();
        SetReward();
        GuideAudioPlayer.Instance.PlayActAudio("Beyondfriend.mp3");
        ShowTopSkeleton();
        StartCoroutine(ShowBgSkeleton(TopsBgkeleton));

    }

    private void SetText()
    {
        if (_rewardData == null)
        {
            return;
        }

        // Keep this condition identical to the one in OnClick, or the visible button will not
        // match what clicking does.
        if (Global.userData.stars >= _rewardData.level && !UIIslandUpgrade.IsRequesting)
        {
            _rewardButton.gameObject.SetActive(true);
            _okButton.gameObject.SetActive(false);
            _contentText.text = string.Format(
                Language.GetText("BeyondFriend.conent_beyond"),
                string.Format("<color=#F86B04>{0}</color>",
                    Utils.ShortenNick(_rewardData.nick, 5)));
        }
        else
        {
            _rewardButton.gameObject.SetActive(false);
            _okButton.gameObject.SetActive(true);
            _contentText.text = string.Format(
                Language.GetText("BeyondFriend.conent"),
                string.Format("<color=#F86B04>{0}</color>",
                    Utils.ShortenNick(_rewardData.nick, 5)));

        }
    }

    public void SetReward()
    {
        var index = 0;
        // Only the first three rewards fill slots and the rest are skipped. For example, five
        // rewards with four slots fill slots 0 to 2 and leave slot 3 for the hiding loop below.
        foreach (var rew in _rewardData.rewards)
        {
            if (index < 3)
            {
                var item = _rewardList[index];
                item.gameObject.SetActive(true);
                item.SetData(this, rew);
                index++;
            }
        }

        // Hides every slot without a reward, including any still active from an earlier opening.
        for (var i = index; i < _rewardList.Length; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
    }

    void SetData()
    {
        _headImage.SetHead(_rewardData.head, _rewardData.headUrl);
        _levelImage.text = _rewardData.level.ToString();
    }

    public void OnClick()
    {
        // The condition is checked again at click time, so a change in stars or request state
        // since opening decides between claiming and closing.
        if (Global.userData.stars >= _rewardData.level && !UIIslandUpgrade.IsRequesting)
        {
            CoroutineProxy.Start(GetReward());
        }
        else
            Close();
    }

    private IEnumerator GetReward()
    {
        HTTPOperation operation = HTTP.Submit("userfriend/beyond/", true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        LitJson.JsonData data = operation.GetJsonData();
        // A return code of 0 counts as success; any other code leaves the window open and does
        // nothing more.
        if (JsonUtils.GetRequestRet(data) == 0 )
        {
            // The window closes first, and the rewards are then shown through RewardMgr with the
            // "box3" box.
            Close();
            LitJson.JsonData dataJson = JsonUtils.GetJson(data, "data");
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(dataJson).MultipleWithBox(string.Empty, "box3").Display();
        }

    }
}
