/*
 * Runs a diamond purchase of a shop item. TradeGoods compares price times quantity with the
 * diamond balance: when short it closes the caller and opens pay verification; otherwise it either
 * asks for confirmation through UIShopTrade or goes straight to VerifyTradeGoods. VerifyTradeGoods
 * posts to paycenter/exchange/, or builds a simulated response in the editor through TradeEdtor.
 * PlayEffect applies the response: it updates diamonds, closes purchase windows, displays rewards,
 * removes one-time items, fires events and reports payment success. IsPlayingTradeEffect is true
 * while that sequence runs.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class TradeController
{
	private static bool _isPlayingTradeEffect = false;

	public static bool IsPlayingTradeEffect
	{
		get { return _isPlayingTradeEffect; }
		private set { _isPlayingTradeEffect = value; }
	}

	public static void TradeGoods(ShopListItem item, Action close, ReportModules modules, int times = 1)
	{
		// Example: price "30" and times 3 cost 90; with 80 diamonds the pay verification opens
		// instead.
		if (Convert.ToInt32(item.price) * times > Global.userData.Diamond.Value)
		{
			if (close != null)
			{
				close();
			}
			UIPayVerify.Show(item, times, modules);
		}
		else
		{
			// Pay-module purchases other than Energy and Money go through the UIShopTrade
			// confirmation first.
			if (modules.module1 == ReportPrimaryModuleID.pay && item.buyType != ShopType.Energy 
                && item.buyType != ShopType.Money)
			{
				UIShopTrade.Show(item, VerifyTradeGoods);
			}
			else
			{
				VerifyTradeGoods(item.pid, modules, times);
			}
		}
	}

	private static void VerifyTradeGoods(string pid, ReportModules modules, int times)
	{
		// The modules are cached so the PaySucc report at the end of PlayEffect carries them.
		CSharpSingleton<PayReportCache>.Instance.SetOperation(modules);
		// 在编辑器下模拟交易
		if (Application.isEditor)
		{
			CoroutineProxy.Start(TradeEdtor(pid, times));
			return;
		}
		WWWForm form = MakeWWWForm(pid, times);
        form = ReportHelper.AddReportField(modules, form);
        // The response callback starts PlayEffect, and the loading view stays active until the
        // request coroutine ends.
        Coroutine coroutine = HTTP.Submit("paycenter/exchange/", form,
			(json, protoData) => { CoroutineProxy.Start(PlayEffect(json, pid)); }, false);
		GameStateUtils.ActiveLoadingUntil(coroutine);
	}

    public static IEnumerator PlayEffect(JsonData json, string pid)
	{
        int ret = JsonUtils.GetRequestRet(json);
		// A nonzero ret is passed to the general error handler and nothing is changed.
		if (ret != 0)
		{
			ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
			yield break;
		}

		IsPlayingTradeEffect = true;
		// If the response has no diamond key, the current balance is kept.
		Global.userData.Diamond.Value = JsonUtils.GetInt(json, "diamond", Global.userData.Diamond.ValueInt);
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIQuickPay);
		QuickBuyProp.Hide();
		VIPMgr.HideAllPanel();
		UIWantedBuy.BuySucc();

		// The server summon count is compared with the local one before rewards are shown, and it
		// only counts when a dungeon scene manager exists.
		bool needAutoSubmitSummon = JsonUtils.GetInt(json, "summon", 0) - Global.userData.Summon.Value > 0;
		needAutoSubmitSummon &= MonoSingleton<DungeonSceneManager>.Instance != null;
		ShopListItem item = PaymentData.GetItemByPid(pid);
		EventCenter.Invoke("TradeSuccessBeforeShowReward", item);
		yield return MonoSingleton<RewardMgr>.Instance
			.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display().WaitForComplete();

		UIWantedBuy.OnGetReward();
		if (item.IsOnlyOneTime)
		{
			PaymentData.DeleteItem(item.pid);
		}
		EventCenter.Invoke("TradeGoodsSucc", item);
		if (needAutoSubmitSummon)
		{
			CoroutineProxy.Start(UIDungeonUseSummon.Init());
		}
		// Cleared only after the reward display completes and the success events have fired.
		IsPlayingTradeEffect = false;
		CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.PaySucc, item);
	}

	/// <summary>
	/// Sends the same exchange request but returns the operation without playing any effects.
	/// </summary>
	public static HTTPOperation RequestTrade(string pid, ReportModules module, int times = 1)
	{
		WWWForm form = MakeWWWForm(pid, times);
        form = ReportHelper.AddReportField(module, form);
        return HTTP.Submit("paycenter/exchange/", form, false);
    }

	private static WWWForm MakeWWWForm(string pid, int num)
	{
		WWWForm form = new WWWForm();
		form.AddField("pid", pid);
		// Tencent takes the quantity as "count" plus extra report fields; other platforms take it
		// as "num".
		if (Global.platform != Platform.Tencent)
		{
			form.AddField("num", num);
		}
		else
		{
			form.AddField("count", num);
			TencentRewardHelper.Report(ref form);
		}
		return form;
	}

	private static IEnumerator TradeEdtor(string pid, int times = 1)
	{
		ShopListItem item = PaymentData.GetItemByPid(pid);
		if (item == null)
		{
			yield break;
		}

		EventCenter.Invoke("TradeSuccessBeforeShowReward", item);

		// Builds a response shaped like the server's: ret 0, a new diamond total and data holding
		// prop totals plus a reward list.
		JsonData json = new JsonData();
		json["ret"] = 0;
		json["diamond"] = Global.userData.Diamond.Value - long.Parse(item.price);

		JsonData data = new JsonData();
		JsonData reward = new JsonData();
		JsonData rewardList = new JsonData();
		rewardList.SetJsonType(JsonType.Array);
		item.reward.ShowReward((index, reward1) =>
		{
			// Example: holding 5 of a prop with a reward of 3 writes 8.
			data[reward1.propertyKey] = Global.userData.GetUserPropertyData(reward1.propertyKey).Value + reward1.Num;

			var rewardData = new JsonData();
			rewardData["type"] = reward1.propertyKey;
			rewardData["param"] = reward1.subKey;
			rewardData["num"] = reward1.Num;
			rewardData["maxNum"] = reward1.maxNum;
			rewardData["img"] = reward1.specialImg;
			rewardList.Add(rewardData);
		});
		data["reward"] = rewardList;

		json["data"] = data;

		yield return PlayEffect(json, pid);
	}
}
