/// <summary>
/// Forced guide for GuideID.Union that only passes its ID to ForceGuideBase.
/// </summary>
public class UnionGuide : ForceGuideBase
{
    public UnionGuide() : base(GuideID.Union)
    {
    }
}
