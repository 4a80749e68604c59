/*
 * Coordinates one destiny reward: Prepare parses the JSON and starts loading the prefab named
 * after the reward type. PlayEff blocks input while it lowers music, waits for both a fixed delay
 * and the load, runs the prefab's effect coroutine, then restores music and unloads. _isInitial
 * links the two paths, so Prepare must come before PlayEff, or the play waits forever.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using XLua;

public class WheelDestinyMgr : MonoSingleton<WheelDestinyMgr>
{
    private GameAssetRequest _request;

    private GameObject _go;

    private WheelDestinyEffectService _IEffect;

    private WheelDestinyData _data;

    private bool _isInitial;

    public void Prepare(JsonData json)
    {
        if (this._data == null)
        {
            // Reuses one data object across rewards and only re-parses on later calls.
            this._data = new WheelDestinyData(json);
        }
        else
        {
            this._data.Parse(json);
        }
        base.StartCoroutine(this.LoadAsset());
    }

    private IEnumerator LoadAsset()
    {
        // The path is the type's enum name, for example "WheelDestiny/AddMoney" for AddMoney.
        this._request = GameAssets.LoadAsync<GameObject>("WheelDestiny/" + this.GetDestinyType().ToString());
        yield return this._request;
        this._go = UnityEngine.Object.Instantiate<GameObject>(this._request.asset as GameObject);
        // For a type other than the three handled here, _IEffect keeps whatever it held before.
        if (this._data.type == WheelDestinyType.AddMoney)
        {
            this._IEffect = this._go.GetComponent<WheelDestinyAddMoneyEffect>();
        }
        else if (this._data.type == WheelDestinyType.SubMoney)
        {
            this._IEffect = this._go.GetComponent<WheelDestinySubMoneyEffect>();
        }
        else if (this._data.type == WheelDestinyType.Tili)
        {
            this._IEffect = this._go.GetComponent<WheelDestinyTiliEffect>();
        }
        // Set only once the instance and its effect component exist; WaitForLoadedAndPlay polls
        // this flag.
        this._isInitial = true;
    }

    private void UnloadAsset()
    {
        UnityEngine.Object.Destroy(this._go);
        this._isInitial = false;
        // Clearing the flag means the next reward has to go through Prepare and load again.
        this._request.Unload();
    }

    public void PlayEff()
    {
        GameStateUtils.DisableInputUntil(this.WaitForLoadedAndPlay());
    }

    private IEnumerator WaitForLoadedAndPlay()
    {
        // Captured before lowering, so the original volume comes back afterwards; for example, 0.5
        // drops to 0.1 during the effect and returns to 0.5.
        float music = Settings.music;
        AudioPlayer.Instance.ChangeMusicVolume(music * 0.2f);
        AudioPlayer.Play("Destiny_Show.mp3");
        WheelButton.Instance.KeepAutoPlay(true);
        // The 1.7 second wait and the load overlap, so the effect starts after whichever takes
        // longer.
        yield return Yielders.GetWaitForSeconds(1.7f);
        yield return new WaitUntil(() => this._isInitial);
        yield return this._IEffect.PlayEffect();
        AudioPlayer.Instance.ChangeMusicVolume(music);
        this.UnloadAsset();
        WheelButton.Instance.KeepAutoPlay(false);
    }

    public WheelDestinyType GetDestinyType()
    {
        if (this._data == null)
        {
            // Before any Prepare call there is no data, so None is returned.
            return WheelDestinyType.None;
        }
        return this._data.type;
    }

    public long GetRewardNum()
    {
        if (this._data == null)
        {
            return 0L;
        }
        return this._data.rewardValue;
    }
}
