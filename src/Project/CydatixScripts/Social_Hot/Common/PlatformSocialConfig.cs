/// <summary>
///分享的配置
/// </summary>
public class PlatformSocialConfig : CSharpSingleton<PlatformSocialConfig>
{
}
