/*
 * Stores the JSON content value in showImg and shows the entry only once the unlock manager
 * reports everything unlocked.
 */
using LitJson;

class ActDataPreviewVersion : ActivityData
{
    public string showImg;
    public ActDataPreviewVersion(JsonData json) : base(json)
    {
        showImg = JsonUtils.GetString(json, "content", string.Empty);
    }

    protected override bool ShowCondition()
    {
        return MonoSingleton<FucUnlockMgr>.Instance.AllUnlock();
    }
}
