/*
 * Builds a HandleData in one of two ways, then turns it into a concrete handle subclass chosen by
 * its handle type. From member data, the caller supplies the type. From a JSON message, the type
 * is parsed out of the message. CreateUnionHandle is the single switch that both paths end in.
 */
using XLua;
using LitJson;

[Hotfix]
public class UnionHandleProxy
{
    private static UnionHandleProxy _instance;
    public static UnionHandleProxy Instance
    {
        get
        {
            _instance = new UnionHandleProxy();
            return _instance;
        }
    }

    public UnionHandleBase CreateUnionHandleMemberData(UnionHandleType handleType, object obj)
    {
        // The object must be a UnionMemberData, or the cast throws InvalidCastException.
        UnionMemberData memberData = (UnionMemberData)obj;
        HandleData handle = new HandleData();
        handle.HandleType = handleType;
        // Copies the member's fields into the handle; the handle type was set just before this.
        handle.PareMemberData(memberData);
        return CreateUnionHandle(handle);
    }

    public UnionHandleBase CreateUnionHandleJson(JsonData json)
    {
        HandleData handleData = new HandleData();
        // Here the handle type comes from the JSON itself rather than from the caller.
        handleData.PareJsonData(json);
        return CreateUnionHandle(handleData);
    }

    public UnionHandleBase CreateUnionHandle(HandleData handleData)
    {
        UnionHandleBase handle = null;
        // Any handle type not listed below leaves handle null, and null is returned.
        switch (handleData.HandleType)
        {
            case UnionHandleType.Join:
                handle = new JoinHandle(handleData);
                break;
            case UnionHandleType.Post:
                handle = new PostHandle(handleData);
                break;
            case UnionHandleType.Demation:
                handle = new DemationHandle(handleData);
                break;
            case UnionHandleType.Exit:
                handle = new ExitHandle(handleData);
                break;
            case UnionHandleType.Transfer:
                handle = new TransferHandle(handleData);
                break;
            case UnionHandleType.Fire:
                handle = new FireHandle(handleData);
                break;
        }
        return handle;
    }
}
