using UnityEngine;
using XLua;

[Hotfix]
public abstract class PositionBase
{
    /// <summary>
    /// 职位名字
    /// </summary>
    public string Name { get; protected set; }
    /// <summary>
    /// 职位颜色
    /// </summary>
    public Color Color { get; protected set; }
    /// <summary>
    /// 职位图片
    /// </summary>
    public int Sprite { get; protected set; }
    /// <summary>
    /// 职位类型
    /// </summary>
    public UnionMemberType Type { get; protected set; }
    /// <summary>
    /// 可以审批入会
    /// </summary>
    public bool IsCanApprove { get; protected set; }
    /// <summary>
    /// 可以更改公会信息
    /// </summary>
    public bool IsCanModify { get; protected set; }
    /// <summary>
    /// 可以退会
    /// </summary>
    public bool IsCanQuit { get; protected set; }
    /// <summary>
    /// 是否弹出申请加入提示
    /// </summary>
    public bool IsShowHandleTips { get; protected set; }
    /// <summary>
    /// 是否可以招募队友
    /// </summary>
    public bool IsRecruit { get; protected set; }

    /// <summary>
    /// 提拔
    /// </summary>
    /// <param name="operatorType"></param>
    /// <returns></returns>
    public virtual bool Post(UnionMemberType operatorType)
    {
        return false;
    }

    /// <summary>
    /// 罢免
    /// </summary>
    /// <param name="operatorType"></param>
    /// <returns></returns>
    public virtual bool Demation(UnionMemberType operatorType)
    {
        return false;
    }

    /// <summary>
    /// 开除
    /// </summary>
    /// <param name="operatorType"></param>
    /// <returns></returns>
    public virtual bool Fire(UnionMemberType operatorType)
    {
        return false;
    }

    /// <summary>
    /// 传位
    /// </summary>
    /// <param name="operatorType"></param>
    /// <returns></returns>
    public virtual bool Transfer(UnionMemberType operatorType)
    {
        return false;
    }
}
