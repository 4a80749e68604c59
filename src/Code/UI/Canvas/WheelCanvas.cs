/*
 * Drives the wheel screen's energy display: the "current/max" text, a bar animated by scrolling a
 * texture UV offset, and a per-second countdown to the next refill. When the countdown runs out,
 * it asks the server to exchange time for energy. _EnergyAni is the hub. It writes the new energy
 * into global user data and caches it in mEnergy. It then starts or stops the countdown coroutine
 * c depending on the max, refreshes the text and plays the bar animation. Event listeners are
 * added in Awake and removed in OnDestroy, and a separate cash-king panel is refreshed on demand.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class WheelCanvas : MonoBehaviour {

	[SerializeField]
	private Text energy;

	[SerializeField]
	private Text extra;

	[SerializeField]
	private Text nextTime;

	[SerializeField]
	private Text addEnergyPertimes;

	/// <summary>
	/// True while EnergyCutDown's loop runs; _EnergyAni reads it so it never starts a second
	/// countdown.
	/// </summary>
	private bool isEnergyCutDownRunning = false;

    /// <summary>
    /// minUv and maxUv bound the bar's texture offset, mapped from 0 to MaxEnergy.
    /// </summary>
    [SerializeField]
    private float minUv = 0.51f;

	[SerializeField]
    private float maxUv = 0.993f;

	[SerializeField]
	private Renderer mr;

	[SerializeField]
	private GameObject nextSpins;

	[SerializeField]
	private GameObject extraEnergy;

	[SerializeField]
	private Transform energyPopEffect;

	[SerializeField]
	private Text cashKingName;

	[SerializeField]
	private Text cashKingMoney;

	[SerializeField]
	private HeadImage cashKingHead;
    
	/// <summary>
	/// When set, the countdown does not decrement the shared nextEnergyTime; it only redisplays the
	/// value each second.
	/// </summary>
	[SerializeField]
	private bool isSuperWheelCanvas;

	/// <summary>
	/// -1 means _EnergyAni has not run yet, so currentEnergy falls back to the global value.
	/// </summary>
	private int mEnergy = -1;

	/// <summary>
	/// Handle of the countdown started through CoroutineProxy, stopped on destroy or when energy
	/// reaches max.
	/// </summary>
	Coroutine c;

    void Start()
    {
		_Init();
    }

    void Awake()
    {
        EventCenter.AddListener("AddEnergy", OnAddEnergy);
        EventCenter.AddListener("NewbieGuideFinish", OnNewGuideFinish);
        EventCenter.AddListener("EnergyChanged", OnEnergyChange);
    }

	void OnDestroy()
	{
		CoroutineProxy.Stop(c);
		EventCenter.RemoveListener("AddEnergy", OnAddEnergy);
		EventCenter.RemoveListener("NewbieGuideFinish", OnNewGuideFinish);
        EventCenter.RemoveListener("EnergyChanged", OnEnergyChange);
	}

	void OnNewGuideFinish(object o)
	{
		// This hashtable has no "effect" key, so AddEnergy takes the direct _EnergyAni path with
		// the effect flag on.
		EventCenter.Invoke("AddEnergy", Utils.Hash("energy",Global.userData.Energy.ValueInt,"noeffect",1));
	}

	void OnAddEnergy(object args)
	{
		StartCoroutine(AddEnergy(args));
	}

	public void UpdateCashKing()
	{
		cashKingName.text = Utils.ShortenNick(Global.wheelData.cashKing.name);
		cashKingMoney.text = Utils.FormatNum(Global.wheelData.cashKing.money);
		cashKingHead.SetHead(Global.wheelData.cashKing.cur_pic,Global.wheelData.cashKing.fbpic);
	}

	public void SetCashKingNameColor(int colorIndex)
	{
		
		// Index 1 gives a dark brown; any other value gives white.
		var color =  colorIndex == 1? (Color)new Color32(121, 49, 9, 255) : Color.white ;
		cashKingName.color  = color;
	}


	int currentEnergy
	{
		get 
		{ 
			if(mEnergy == -1)
			{
				return Global.userData.Energy.ValueInt;
			}
			return mEnergy;
		}
	}

	IEnumerator AddEnergy(object args)
	{
		// Expected keys are delay (float seconds), nextTili (int seconds), energy (int target) and
		// effect (int); a value of another boxed type makes the cast throw.
		var ht = (Hashtable)args;
		
		if(ht.ContainsKey("delay"))
		{
			yield return new WaitForSeconds((float)ht["delay"]);
		}

		if(ht.ContainsKey("nextTili"))
		{
			Global.wheelData.nextEnergyTime = (int)ht["nextTili"];
		}

		if(ht.ContainsKey("energy"))
		{
			if(ht.ContainsKey("effect"))
			{
				// Example: an energy of 15 against a stored 10 sends tmpEnergy 5; this branch
				// leaves the stored energy untouched.
				EventCenter.Invoke("AddEnergyEffect", Utils.Hash("tmpEnergy", (int)ht["energy"] - Global.userData.Energy.ValueInt,"energy", (int)ht["energy"],"stype","tili","effect",(int)ht["effect"]));
			}
			else
			{
				_EnergyAni(currentEnergy,(int)ht["energy"],true);
			}
		}
	}

	void _Init()
	{
		UpdateEnergyText();
		// Starting from 0 makes the bar fill up from empty when the canvas opens.
		_EnergyAni(0,Global.userData.Energy.ValueInt,false);
	}

	void OnEnergyChange(object args)
	{
		_EnergyAni(currentEnergy,Global.userData.Energy.ValueInt, false);
	}

	void UpdateEnergyText()
	{
		// The shown value is capped: energy 35 with max 30 shows "30/30", and the extra text then
		// reports r = 5.
		energy.text = Mathf.Min(Global.userData.Energy.ValueInt,Global.wheelData.MaxEnergy) + "/" + Global.wheelData.MaxEnergy;

		if(Global.userData.Energy.ValueInt > Global.wheelData.MaxEnergy)
		{
			int r = Global.userData.Energy.ValueInt - Global.wheelData.MaxEnergy;
			var tmp = (Color32)extra.color;
			byte[] byteRGBA = new byte[]{tmp.a,tmp.b,tmp.g,tmp.r};
			int x = BitConverter.ToInt32(byteRGBA, 0);
			string color = System.Convert.ToString(x, 16);
			// The extra label keeps its current colour as hex unless energy reaches
			// Global.MaxEnergy, in which case red is used.
			string hexColor = Global.userData.Energy.ValueInt < Global.MaxEnergy ? color : "FF0000";
			extra.text = string.Format(Language.GetText ("Wheel.addExtra"), hexColor, r);
		}
		if(Global.userData.IsOnNoviceGuide)
		{
			// During the novice guide, this text overrides any extra-energy text set above.
			extra.text = Language.GetText ("UI.shop.SPINS");
		}
	}

	public string formatNextTime()
	{
		string r = string.Empty;
		// Example: 3725 seconds gives "1:2:05"; hours appear only when nonzero and minutes are not
		// padded.
		TimeSpan ts = new TimeSpan(0, 0, Global.wheelData.nextEnergyTime);

		if(ts.Hours > 0)
		{
			r = r + ts.Hours + ":";
		}
		r = r + ts.Minutes + ":" + ts.Seconds.ToString().PadLeft(2,'0');
		return r;
	}

	IEnumerator EnergyCutDown()
	{
		nextTime.gameObject.SetActive(true);
		isEnergyCutDownRunning = true;
		bool flag = false;
		// Each pass decrements the shared timer first, then displays it and waits a second, so the
		// loop ends once it reaches 0.
		for (int nextTicket=Global.wheelData.nextEnergyTime; nextTicket>0; ) {
			if (!isSuperWheelCanvas) {
				nextTicket = --Global.wheelData.nextEnergyTime;
			}
			nextTime.text = formatNextTime() + "  ";
			addEnergyPertimes.text = "+" + Global.wheelData.Recover;
			yield return new WaitForSeconds(1f);
			// The exchange is requested only if the shared timer was seen at 1 or below, not when
			// the loop exits for another reason.
			if(Global.wheelData.nextEnergyTime <= 1)
			{
				flag = true;
			}
		}
		isEnergyCutDownRunning = false;
		nextTime.gameObject.SetActive(false);
		if(flag) EnergyExchange();
	}

	void EnergyExchange()
	{
		// A result code of 0 means success; data.time gives the next countdown and data.tili the
		// new energy.
		HTTP.Submit("zhuanpan/exchange", null, (ret, protoData) =>
		{
			int cmdret = JsonUtils.GetRequestRet(ret);
			if(cmdret == 0)
			{
				var data = JsonUtils.GetJson(ret,"data");

				int nextTili = JsonUtils.GetInt(data,"time",0);
				// A nonpositive time keeps the current value, which _EnergyAni then resets to an
				// hour if it is at or below 0.
				if (nextTili > 0) {
					Global.wheelData.nextEnergyTime = nextTili;
				}

                _EnergyAni(Global.userData.Energy.ValueInt, JsonUtils.GetInt(ret["data"], "tili", 0));
			}
		});
	}

	void _EnergyAni(int from, int to,bool showEnergyEffect = false)
	{
        Global.userData.Energy.Value = to;
		mEnergy = to;

		// Reaching exactly the max stops the countdown and shows the full text; above max, only a
		// running countdown is stopped.
		if(to == Global.wheelData.MaxEnergy)
		{
			extraEnergy.SetActive(true);
			extra.text =  Language.GetText ("Wheel.energyFull");
			isEnergyCutDownRunning = false;
			if(c != null)
			{
				CoroutineProxy.Stop(c);
				c = null;
			}
		}
		else if(to >= Global.wheelData.MaxEnergy && isEnergyCutDownRunning)
		{
			if(c != null)
			{
				CoroutineProxy.Stop(c);
				c = null;
			}
			isEnergyCutDownRunning = false;
		}
		else if(to < Global.wheelData.MaxEnergy && !isEnergyCutDownRunning && !Global.userData.IsOnNoviceGuide)
		{
			// Below max, with no countdown running and outside the guide, a new countdown starts,
			// defaulting to 3600 seconds if none is pending.
			if(Global.wheelData.nextEnergyTime <= 0)
			{
				Global.wheelData.nextEnergyTime = 60 * 60;
			}
			c = CoroutineProxy.Start(EnergyCutDown());
			isEnergyCutDownRunning = true;
		}

        // The "next spins" panel is visible only while a countdown runs.
        nextSpins.SetActive(isEnergyCutDownRunning);
        extraEnergy.SetActive(to >= Global.wheelData.MaxEnergy || Global.userData.IsOnNoviceGuide);

        UpdateEnergyText();

		// Both ends are clamped to the max, so overflow energy never animates the bar past full.
		int fromIntPart = Mathf.Min(from, Global.wheelData.MaxEnergy);
		int toIntPart = Mathf.Min(to, Global.wheelData.MaxEnergy);
		CoroutineProxy.Start(Play_EnergyAni(fromIntPart, toIntPart,showEnergyEffect));
	}

	IEnumerator Play_EnergyAni(int start, int end,bool showEnergyEffect = false)
	{
		if(showEnergyEffect)
		{
			EventCenter.Invoke("TiliEffect",Utils.Hash("energy",end,"start",start));
		}

		var mat = Utils.GetSharedMaterial(mr);
		var uvOffset = mat.mainTextureOffset;
		// Example with the defaults: 15 of 30 gives 0.5 × 0.483 + 0.51 = 0.7515.
		float startU = start * 1.0f / Global.wheelData.MaxEnergy * (maxUv - minUv) + minUv;
		float endU = end * 1.0f / Global.wheelData.MaxEnergy * (maxUv - minUv) + minUv;
		Vector3 scale = new Vector3();

		// Interpolates over 50 frames; the pop effect's x scale tracks the same fraction of the
		// max.
		for(int percent = 1; percent <= 50; ++percent)
		{
			if(energyPopEffect != null)
			{
				scale.Set(((percent/50f) * (end - start) + start) / Global.wheelData.MaxEnergy,energyPopEffect.localScale.y,energyPopEffect.localScale.z);
				energyPopEffect.localScale = scale;
			}
			uvOffset.x = EasingCurves.linear(startU,endU,percent / 50f);
			mat.mainTextureOffset = uvOffset;
			yield return 0;
		}
		// The hold shrinks as the change grows; a change of 3 waits 0.7 seconds.
		yield return new WaitForSeconds (1.0f-(Mathf.Abs(end - start) * 0.1f));
	}

	IEnumerator NotEnoughtEffect()
	{
		var eLabel = transform.FindChild("Container/Energy").GetComponent<Text>();
		Color red = new Color32 (255, 0, 0, 255);
		Color white = new Color32 (255, 255, 255, 255);
		// Flashes the energy label red and white three times, 0.1 seconds each, for 0.6 seconds in
		// total.
		for (int i = 3; i > 0; i--) {
			eLabel.color = red;
			yield return new WaitForSeconds (0.1f);
			eLabel.color = white;
			yield return new WaitForSeconds (0.1f);
		}
	}
}
