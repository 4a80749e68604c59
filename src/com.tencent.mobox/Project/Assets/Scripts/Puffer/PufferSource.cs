using IIPSMobile;

#if (UNITY_IPHONE)
#endif

namespace GCloud.Puffer
{
    public partial class PufferNative
    {
    }

}
