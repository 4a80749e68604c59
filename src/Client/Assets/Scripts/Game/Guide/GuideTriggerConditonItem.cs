/// <summary>
/// 引导事件触发条件item
/// </summary>
using LitJson;


public class GuideTriggerConditonItem
{


}
