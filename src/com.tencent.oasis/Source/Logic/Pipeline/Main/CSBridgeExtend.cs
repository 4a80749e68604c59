/// <summary>
/// 仅用于临时调用dll的逻辑，请不要在此文件夹中新增逻辑，新增C#与热更CS逻辑方法请参考GameHotUpdate/Pipeline
/// </summary>
public partial class CSBridgeImplements : CSBridge
{
    /// <summary>
    /// 主包 初始化
    /// </summary>
    public override void StartBootStrap(System.Action<bool, string> requestAddressCallback)
    {
        // This copies BootStrap.SVNVersion into Global.APP_VERSION before the request starts, so
        // CSBridge.LocalGameVersion reads this value from here on.
        Global.APP_VERSION = BootStrap.SVNVersion;

        // The caller's callback is handed straight to the gateway request.
        BootStrap.DoGateWayUpdateRequestAddress(requestAddressCallback);
    }

    /// <summary>
    /// 弹出转盘活动
    /// </summary>
    public override void PlayWheelDestinyEffect()
    {
        // Nothing plays while a guide is active or while the UIRoomActivity popup is open, and
        // both checks return before any data is read.
        if (GA.Guide.Guide.CurGuideType != GA.Guide.GuideType.None)
        {
            return;
        }

        if (GameDefines.ExistsPopup("UIRoomActivity"))
        {
            return;
        }

        var data = WheelDestinyProxy.GetData();

        bool isSuperWheel = WheelProxy.currentWheelType == WheelType.Super;

        if (isSuperWheel)
        {
            // The super wheel plays one sound whatever the destiny type is.
            AudioEffect.Instance.PlayEffects("wip_ca_sound_wheel19");
        }
        else
        {

            // Destiny types not listed below play no sound, but the popup is still shown.
            switch (data.type)
            {
                case WheelDestinyService.DESTERTYPE_ADDMONEY:
                    AudioEffect.Instance.PlayEffects("wip_ca_sound_wheel38");
                    break;

                case WheelDestinyService.DESTERTYPE_SUBMONEY:
                    AudioEffect.Instance.PlayEffects("wip_ca_sound_wheel37");
                    break;

                case WheelDestinyService.DESTERTYPE_TILI:
                    AudioEffect.Instance.PlayEffects("wip_ca_sound_wheel36");
                    break;

                // All of these types use the same sound as DESTERTYPE_SUBMONEY.
                case WheelDestinyService.DESTERTYPE_ACTIVE_GIVEITEM:
                case WheelDestinyService.DESTERTYPE_ACTIVE_GIVECOIN:
                case WheelDestinyService.DESTERTYPE_ACTIVE_WILLGETITEM:
                case WheelDestinyService.DESTERTYPE_ACTIVE_WILLGETCOIN:
                case WheelDestinyService.DESTERTYPE_BARREL_DESTROY:
                case WheelDestinyService.DESTERTYPE_SELF_FORTRESS_ID:
                case WheelDestinyService.DESTERTYPE_BARREL_ENERGY:
                case WheelDestinyService.DESTERTYPE_RESOURCE_TILI:
                case WheelDestinyService.DESTERTYPE_STEAL:
                case WheelDestinyService.DESTERTYPE_OTHERS_FORTRESS_ID:
                case WheelDestinyService.DESTERTYPE_OTHERS_FORTRESS_BARREL:
                case WheelDestinyService.DESTERTYPE_OTHERS_FORTRESS_ENERGY:
                    AudioEffect.Instance.PlayEffects("wip_ca_sound_wheel37");
                    break;
            }
        }


        // Every path past the two early returns reaches this line, so the popup opens even when no
        // sound played.
        GameDefines.ShowPopup(new PopArgWheelDestiny());
    }
}
