/*
 * Sends pay reports for shop items using the module path stored by SetOperation. SetOperation must
 * come first; Report uses whatever modules were set last, null if none were.
 */
using Boat.Modules.Shop;
using UnityEngine;
using Helper;
using LitJson;

public class PayReportCache : CSharpSingleton<PayReportCache>
{
    private ReportModules _modules;

    public void SetOperation(ReportModules modules)
    {
        _modules = modules;
    }

    public void Report(ReportAction action, ShopListItem item)
    {
        ReportOptionalData data = new ReportOptionalData(action, ReportOperationType.Active, _modules);
        switch (item.buyType)
        {
            // First-pay and super gift bag purchases report the gift bag's data, which carries
            // prices and every reward ID, instead of the shop item itself.
            case ShopType.FirstPay:
                data.SetProp(MonoSingleton<GiftBagMgr>.Instance.GetGiftBagData(GiftBagType.FirstPay));
                break;
            case ShopType.SuperGiftBagDiamond:
            case ShopType.SuperGiftBagMoney:
                data.SetProp(MonoSingleton<GiftBagMgr>.Instance.GetGiftBagData(GiftBagType.Super));
                break;
            default:
                data.SetProp(item);
                break;
        }

        ReportHelper.ReportAction(data);
    }
}
