/*
 * Shows one shared popup for putting a mini shield on a building, then sends that choice to the
 * server. Show loads and instantiates the prefab the first time only, stores the slot's index,
 * icon position and sprite, shows the popup and may start the mini shield guide. Use posts the
 * index. On a zero result it reparses the shield data, records the daily mission, hides the popup
 * and raises "HideMiniShieldUseUI" with the stored data. Hide raises the same event with null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElleVik.Utils;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIUseMiniShield : MonoBehaviour
{
	[SerializeField]
	private Popup popUp;

	[SerializeField]
	private RectTransform okButton;

	/// <summary>
	/// Set once and kept, so every later Show reuses the same popup object.
	/// </summary>
	private static UIUseMiniShield mInstance;

	private int buildingIndex;

	private Vector3 insetIconPosition;

	private Sprite insetIcon;

    public static IEnumerator Show(int index, Vector3 position, Sprite icon)
	{
        yield return Instantiate();
        // Has to follow the Instantiate yield, because mInstance is only assigned once loading
        // finishes.
        mInstance.SaveDataForFlyAni(icon, position, index);
		yield return mInstance.popUp.Show();
        if (CSharpSingleton<GuideData>.Instance.MiniShieldData.CanGuide())
		{
            GuideMgr.Instance.ActiveGuide(GuideID.MiniShield);
        }
	}

    private static IEnumerator Instantiate()
    {
        if (mInstance == null)
        {
            var request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_UseMiniShield");
            yield return request;
            mInstance = UnityEngine.Object.Instantiate(request.asset as GameObject).GetComponent<UIUseMiniShield>();
        }
    }

    private void SaveDataForFlyAni(Sprite icon, Vector3 position, int index)
    {
        mInstance.SaveIconPosition(position);
        mInstance.SaveIcon(icon);
        mInstance.SaveBuildingIndex(index);
    }
    
    private void SaveIconPosition(Vector3 pos)
	{
		insetIconPosition = pos;
	}

	private void SaveBuildingIndex(int index)
	{
		buildingIndex = index;
	}

	private void SaveIcon(Sprite icon)
	{
		insetIcon = icon;
	}

	public void Use()
	{
		StartCoroutine(Coroutine_UseMiniShield());
	}

	private IEnumerator Coroutine_UseMiniShield()
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("id", buildingIndex);
		HTTPOperation operation = HTTP.Submit("userplanet/protect/", wWWForm, true);
		yield return GameStateUtils.ActiveLoadingUntil(operation);
		JsonData data = operation.GetJsonData();
		// Any nonzero result ends the coroutine here, with the shield data unchanged and the popup
		// still open.
		if (JsonUtils.GetRequestRet(data) != 0)
		{
			yield break;
		}
		Global.miniShieldData.ParseData(JsonUtils.GetJson(data, "data"));
		MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useMiniShield", 1);
		CoroutineProxy.Start(HideAndPlayEffect());
	}

	private Hashtable FormatInsetData(int index)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("index", index);
		hashtable.Add("position", insetIconPosition);
		hashtable.Add("sprite", insetIcon);
		return hashtable;
	}

	public void Hide()
	{
		StartCoroutine(popUp.Hide());
		EventCenter.Invoke("HideMiniShieldUseUI", null);
	}

	private IEnumerator HideAndPlayEffect()
	{
		yield return popUp.Hide();
		// Sends the index, position and sprite stored by Show. A cancel through Hide sends null
		// instead.
		EventCenter.Invoke("HideMiniShieldUseUI", FormatInsetData(buildingIndex));
	}

	/// <summary>
	/// Needs Show to have created the instance first, because mInstance is null before that.
	/// </summary>
	public static RectTransform GetOkButtonForGuide => mInstance.okButton;

	public static bool visible
	{
		get
		{
			if (mInstance == null)
			{
				return false;
			}
			// activeSelf looks only at this object's own flag, not at whether its parents are
			// active.
			return mInstance.gameObject.activeSelf;
		}
	}
}
