/*
 * Singleton giving one shared MiniShieldGuideData, created with the instance.
 */
using UnityEngine;

public class GuideData : CSharpSingleton<GuideData>
{
    public MiniShieldGuideData MiniShieldData;

    public GuideData()
    {
        MiniShieldData = new MiniShieldGuideData();
    }
}
