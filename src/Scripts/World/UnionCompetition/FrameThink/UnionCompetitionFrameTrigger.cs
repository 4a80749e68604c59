/*
 * Describes one competition event by its kind and two unsigned parameters, used to report frame
 * outcomes.
 */
using Def;
using XLua;

[LuaCallCSharp]
public class UnionCompetitionFrameTrigger
{
    public TriggerType triggerType;
    public uint param1;
    public uint param2;

    public enum TriggerType
    {
        Collide = 1,
        ReachFinishLine = 2,
        MemberOperationResultChanged = 3,
        CompetitionFinish = 4,
    }
}
