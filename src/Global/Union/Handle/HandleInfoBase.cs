/*
 * Abstract wrapper around a UnionHandleBase. It adds a source type and forwards the handle type,
 * the self flag and all text getters to the wrapped handle, leaving ProcessData and FinishHandle
 * to subclasses.
 */
using UnityEngine.Events;

public abstract class HandleInfoBase
{
    protected HandleSourceType _sourceType;
    /// <summary>
    /// A subclass must set this before any forwarding member is used.
    /// </summary>
    protected UnionHandleBase _handleBase;

    public HandleSourceType SourceType
    {
        get { return _sourceType; }
    }

    public UnionHandleType HandleType
    {
        get { return _handleBase.HandleType; }
    }

    public bool IsMySelf
    {
        get { return _handleBase.IsMySelf; }
    }

    public bool IsSelfExit
    {
        // True only when the player is the one exiting.
        get { return IsMySelf && HandleType == UnionHandleType.Exit; }
    }

    public string GetTittle()
    {
        return _handleBase.GetTittle();
    }

    public string GetDesc()
    {
        return _handleBase.GetDesc();
    }

    public string GetTips()
    {
        return _handleBase.GetTips();
    }

    public string GetTime()
    {
        return _handleBase.GetTime();
    }

    public string GetMsg()
    {
        return _handleBase.GetMsg();
    }

    public abstract void ProcessData();

    public abstract void FinishHandle(UnityAction handleCallback = null);

    /// <summary>
    /// Does nothing by default; subclasses override it to show tips.
    /// </summary>
    public virtual void ShowTopTips()
    {
    }
}
