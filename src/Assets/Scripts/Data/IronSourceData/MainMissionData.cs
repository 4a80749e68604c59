/*
 * Holds one main mission read from a JSON object: its type, condition key, current and target
 * progress, jump type and reward. The id is turned into localized name, description and target
 * text through lookup keys. RecordProgress adds to current only when the reported type matches,
 * and also the reported key when the mission has a non-empty key. For one mission type it then
 * submits a report over HTTP. Progress, ProgressText and IsDone all read the same current and
 * target fields.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 主线任务数据结构
/// </summary>
public class MainMissionData
{
    public string id; //主线任务ID
    public string type; //任务类型
    public string key; //完成条件的key
    public long current; //当前进度
    public long target; //目标进度
    public JumpType jumpType; // 跳转类型
    public RewardData reward; //任务对应奖励

    public MainMissionData(JsonData json)
    {
        id = JsonUtils.GetString(json, "id", string.Empty);
        type = JsonUtils.GetString(json, "type", string.Empty);
        // The condition key comes from the JSON field "condition", and current progress from the
        // field "real".
        key = JsonUtils.GetString(json, "condition", string.Empty);
        current = JsonUtils.GetLong(json, "real", 0);
        target = JsonUtils.GetLong(json, "target", 0);
        jumpType = (JumpType) JsonUtils.GetInt(json, "go", 0);
        reward = new RewardData(JsonUtils.GetJson(json, "reward"));
    }

    public string Name
    {
        get { return Language.GetText(string.Format("MainMissionName_{0}", id)); }
    }

    public string Description
    {
        get { return Language.GetText(string.Format("MainMissionDescription_{0}", id)); }
    }

    public string Target
    {
        get { return Language.GetText(string.Format("MainMissionTarget_{0}", id)); }
    }

    public string ProgressText
    {
        // The shown value is capped at target, so a current of 150 against a target of 100 reads
        // as the shortened form of 100/100.
        get { return string.Format("{0}/{1}", Utils.ShortenMoney(CurrentValueOnShow, false), Utils.ShortenMoney(target, false)); }
    }

    public float Progress
    {
        get { return (float) current/target; }
    }

    private long CurrentValueOnShow
    {
        get { return current < target ? current : target; }
    }

    public bool IsDone()
    {
        return current >= target;
    }

    public void RecordProgress(string recordType, long count, string recordKey)
    {
        if (!string.Equals(recordType, type))
            return;

        // An empty key accepts any recordKey; with key "" and recordKey "x", the count is still
        // added.
        if (!string.IsNullOrEmpty(key) && !string.Equals(recordKey, key))
            return;

        this.current += count;
        Report(recordType);
    }
    
    private void Report(string recordType)
    {
        switch (recordType)
        {
            // Only this mission type sends a report. The form carries the record type under the
            // field "id", not the mission id.
            case MainMissionType.UseBet:
                var data = new WWWForm();
                data.AddField("id", recordType);
                HTTP.Submit("task/report/", data, (json, protoData) =>
                {
                   
                });
                break;
        }
    }
}
