/*
 * Builds mail entries from server mail items. ParseData makes one MailData per item, appends it to
 * MessageCenterMgr's mailDataList and recounts canHandleMailCount from zero. Each entry turns the
 * item's times into a send age and a local expiry, which SendDayText and ExpiryDateText format for
 * display.
 */
using System.Collections.Generic;

public class MailData
{
    public int id;
    public string title;
    public string subTitle;
    public string content;
    public bool hasRead;
    public bool hasGetReward;
    public RewardData rewardData;

    private uint _sendTime;
    private long _expireTimestamp;

    public MailData(pb.MessageCenterMailItem item, uint serverTime)
    {
        id = (int)item.id;
        title = item.mainTitle;
        subTitle = item.subTitle;
        content = item.content;
        hasRead = item.status == 1;
        hasGetReward = item.isReward == 1;
        rewardData = item.reward != null ? new RewardData(item.reward.reward) : new RewardData();
        // Send age is the response's server time minus the item's time; for example, 1000 - 400
        // gives 600.
        _sendTime = serverTime - item.time;
        // The expire value is added to the local timestamp at construction, so the countdown runs
        // on local time. A value of 0 or less means no expiry, and ExpiryDateText is then empty.
        _expireTimestamp = item.expire > 0 ? NewDays.LocalTimeStamp + item.expire : 0;
    }

    public bool HasReward
    {
        get { return rewardData.RewardCount > 0; }
    }

    public string SendDayText
    {
        get { return Utils.GetTimeStringBeforeNow((int)_sendTime); }
    }

    public string ExpiryDateText
    {
        get { return _expireTimestamp > 0 ? Utils.GetCountdownString((int)(_expireTimestamp - NewDays.LocalTimeStamp)) : string.Empty; }
    }

    public static void ParseData(List<pb.MessageCenterMailItem> mailList, uint rspServerTime)
    {
        MessageCenterMgr mgr = MonoSingleton<MessageCenterMgr>.Instance;
        mgr.canHandleMailCount = 0;
        for (int i = 0; i < mailList.Count; i++)
        {
            MailData data = new MailData(mailList[i], rspServerTime);
            mgr.mailDataList.Add(data);
            // A mail with rewards counts until its reward is claimed, even after it is read; a
            // mail without rewards counts until it is read.
            if (data.HasReward ? !data.hasGetReward : !data.hasRead)
            {
                mgr.canHandleMailCount++;
            }
        }
    }
}
