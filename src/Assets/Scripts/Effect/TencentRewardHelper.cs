/*
 * Exits early in the editor or when the global platform is not Tencent.
 */
using UnityEngine;

public class TencentRewardHelper
{
    public static void Report(ref WWWForm form)
    {
        if(Application.isEditor || Global.platform != Platform.Tencent)
            return;
            
    }
}
