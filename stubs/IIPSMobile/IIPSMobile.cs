// Stand-in for Tencent IIPSMobile (the update/download core under Dolphin and Puffer): the error and version-stage types the game's callbacks name.
namespace IIPSMobile
{
    public class IIPSMobileErrorCodeCheck
    {
        public enum error_type { }
    }

    public class IIPSMobileVersionCallBack
    {
        public enum VERSIONSTAGE { }
    }
}
