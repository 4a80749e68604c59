/*
 * Enumerations for a channel's key-making mode, encryption method and route type; each starts with
 * None at zero, so a default-initialized value means no setting.
 */
namespace GCloud
{
    public enum KeyMaking
    {
        None        = 0,                //无设置
        Auth        = 1,
        Server      = 2,
        RawDH       = 3,
        EncDH       = 4,
    }
    
    // 加密
    public enum EncryptMethod
    {
        None        = 0,        //无加密无校验
        Tea         = 1,		//最原始的加密，在GFCore里的接口
        QQ          = 2,        //实际上没用到
        Aes         = 3,		//普通AES
        Aes2        = 4,		//升级版AES
    }

    public enum RouteType
    {
        None            = 0,
        Zone            = 1,
        Server          = 2,
        LoginPosition   = 3,
        Name            = 4,
    }
    
}
