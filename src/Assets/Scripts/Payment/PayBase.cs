/*
 * Runs the abstract payment flow. Order stores the item and report modules, optionally posts an
 * order form, and reports success through a bool callback. After the platform purchase,
 * OnPlatformDelivery either stops the payment as cancelled or failed, or starts a coroutine that
 * confirms delivery with the game server. Subclasses supply the platform checks and the delivery
 * form.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PayBase
{
	public ShopListItem item;

	public ReportModules modules = new ReportModules(ReportPrimaryModuleID.none);

	protected string orderURL = "paycenter/order/";
	protected string deliveryURL;

	/// <summary>
	/// Replies kept from each stage: the order reply, the platform result and the server delivery
	/// reply.
	/// </summary>
	protected JsonData jsonOrder;
	protected JsonData jsonPlatformDelivery;
	protected JsonData jsonServerDelivery;

	protected abstract bool NeedOrder();

	public abstract bool Pay();

	public void SetItem(ShopListItem item, ReportModules modules)
	{
		this.item = item;
		this.modules = modules;
	}

	/// <summary>
	/// Records item and modules first so GetOrderForm sees them. A null item ends with false. When
	/// an order is needed, success means a request ret of 0.
	/// </summary>
	public void Order(ShopListItem item, ReportModules modules, Action<bool> callBack)
	{
		SetItem(item, modules);
		if(item == null)
		{
			if(callBack != null) callBack(false);
			return;
		}
		if(NeedOrder())
		{
			SubmitOrder(delegate(JsonData json) {
				HandleOrderResult(json);
				CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.Order, item);
				callBack(JsonUtils.GetRequestRet(json) == 0);
			});
		}
		else
		{
			callBack(true);
		}
	}

	protected virtual void HandleOrderResult(JsonData json)
	{
		jsonOrder = json;
	}

	/// <summary>
	/// Adds the report fields for modules to the form before posting it to orderURL.
	/// </summary>
	protected void SubmitOrder(Action<JsonData> callBack)
	{
		WWWForm form = GetOrderForm();
		form = ReportHelper.AddReportField(modules, form);
		HTTP.Submit(orderURL, form, delegate(JsonData json, object protoData) {
			callBack(json);
		}, false);
	}

	protected virtual WWWForm GetOrderForm()
	{
		WWWForm form = new WWWForm();
		if(item == null) return form;
		form.AddField("pid", item.pid);
		return form;
	}

	/// <summary>
	/// Success starts server confirmation only when NeedServerDelivery is true. Failure stops the
	/// payment with the ret as text.
	/// </summary>
	public void OnPlatformDelivery(object obj)
	{
		jsonPlatformDelivery = (JsonData)obj;
		if(IsPlatformDeliverySucc())
		{
			if(NeedServerDelivery())
			{
				CoroutineProxy.StartWithoutStop(RequestServerDelivery());
			}
		}
		else
		{
			Debug.Log("PayBase.OnPlatformDelivery not succ ", JsonUtils.GetString(jsonPlatformDelivery, "msg", string.Empty));
			PayController.StopPay(IsPlatformDeliveryCancel() ? PayController.resultType.cancel : PayController.resultType.fail, JsonUtils.GetRequestRet(jsonPlatformDelivery).ToString());
		}
	}

	protected abstract bool IsPlatformDeliverySucc();

	protected abstract bool IsPlatformDeliveryCancel();

	protected abstract bool NeedServerDelivery();

	/// <summary>
	/// Tries five times, one second apart, while the reply lacks a ret key. A ret of 0 or 1 counts
	/// as delivered, and any other ret stops retrying at once. For example, a ret of 2 on the first
	/// try goes straight to Clean and a failed stop.
	/// </summary>
	protected IEnumerator RequestServerDelivery()
	{
		int timeout = 5;
		while(timeout-- > 0)
		{
			var operation = HTTP.Submit(deliveryURL, GetServerDeliveryForm(), false);
			yield return operation;
			jsonServerDelivery = operation.GetJsonData();
			if(jsonServerDelivery != null && jsonServerDelivery.Keys.Contains("ret"))
			{
				var ret = JsonUtils.GetRequestRet(jsonServerDelivery);
				if(ret == 0 || ret == 1)
				{
					OnServerDeliverySucc();
					yield break;
				}
				else
				{
					break;
				}
			}
			yield return new WaitForSeconds(1f);
		}
		Clean();
		PayController.StopPay(PayController.resultType.fail);
	}

	public abstract WWWForm GetServerDeliveryForm();

	protected virtual void OnServerDeliverySucc()
	{
		CoroutineProxy.StartWithoutStop(PayController.OnPaySuccess(jsonServerDelivery));
	}

	/// <summary>
	/// Resets the item, modules, order reply and platform reply before the next Order.
	/// </summary>
	public void Clean()
	{
		item = null;
		modules = new ReportModules(ReportPrimaryModuleID.none);
		jsonOrder = jsonPlatformDelivery = null;
		Debug.Log("[Unity Buy]Clean()");
	}
}
