using IIPSMobile;



#if UNITY_IPHONE
using GCloud;
#endif

#if UNITY_EDITOR && UNITY_IPHONE  
using UnityEditor.iOS.Xcode;
#endif

namespace GCloud.Dolphin
{
    public partial class DolphinNative
    {
    }
}
