/*
 * Receives system callbacks about membership changes and, while the union feature is open, wraps
 * the JSON in a UnionSysHandleInfo and routes it. Messages marked as the player's own leaving are
 * dropped. The rest are processed, may be queued for the open panel or may raise a red marker, and
 * are then forwarded to the union chat room.
 */
using LitJson;

public class UnionSystemMessage
{
    public void ResetData()
    {
       
    }

    public void PositionMessage(JsonData json) //系统回调通知
    {
        if (!UnionDefine.IsUnionOpen)
        {
            return;
        }
        PositionHandler(new UnionSysHandleInfo(json));
    }

    private void PositionHandler(UnionSysHandleInfo PosMsg)
    {
        if (PosMsg.IsSelfExit) //自己退出 不处理
        {
            return;
        }

        if (PosMsg.IsMySelf && CSharpSingleton<UnionManager>.Instance.IsUnionPanel) 
        {
            // A join is not queued while approval is set to AnyOne.
            if (CSharpSingleton<UnionManager>.Instance.ApplyUnionApproveType != UnionApproveType.AnyOne || PosMsg.HandleType != UnionHandleType.Join)
            {
                CSharpSingleton<UnionManager>.Instance.HandleController.AddSystem(PosMsg); //如果是自己处理的 并且审核方式是自动  不提示
            }
            PosMsg.ProcessData();
        }
        else
        {
            // Raises the marker only when the panel is closed, so a message about another member
            // that arrives with the panel open is just processed.
            if (!CSharpSingleton<UnionManager>.Instance.IsUnionPanel)
            {
                CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.SystemMssage, true);
            }
            PosMsg.ProcessData();
        }
        MyChatMgr.Instance.ExternalAddUnionSystemMsg(MyChatMgr.RoomType.Union, PosMsg.GetMsg());
    }
}
