/*
 * Loads task data into the shared UnionData store, then passes its IsCanReward result to
 * UnionManager.
 */
using LitJson;

public class UnionTask
{
    public void InitTaskData(JsonData json) {
        CSharpSingleton<UnionData>.Instance.TaskData.InitData(json);
        CSharpSingleton<UnionManager>.Instance.SetCanReward(CSharpSingleton<UnionData>.Instance.TaskData.IsCanReward(), true);
    }
}
