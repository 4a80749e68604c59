/*
 * Animates the saving pot object from SavingPotMgr.Data. Every frame, the gold pile on the wood is
 * lowered and shrunk according to how full the pot is. Every 40th frame, the digging particles,
 * the looping digging sound and the miners' work state are switched on or off. They are on while
 * the pot is not full and the camera shows the pot. SavingPotMgr.Data must be non-null while this
 * object is alive.
 */
using UnityEngine;

public class SavingPotObject : MonoSingleton<SavingPotObject>
{
    public Miners[] miners;
    public GameObject wood;
    public ParticleSystem particle;
    /// <summary>
    /// Holds the audio ID of the looping digging sound; -1 means no sound was started.
    /// </summary>
    private int ID_digging = -1;

    private Transform _woodGold;
    private Vector3 _woodGoldHeight;
    public float WoodGoldHightAndScale
    {
        set
        {
            // A fill value of 1 keeps the original height and full scale. At 0, the pile is 0.01
            // lower and at 0.8 scale; at 0.5, it is 0.005 lower and at 0.9 scale.
            _woodGold.localPosition = _woodGoldHeight - Vector3.up * 0.01f * (1 - value);
            _woodGold.localScale = Vector3.one - Vector3.one * 0.2f * (1 - value);
        }
    }

    protected override void OnAwake() 
    {
        base.OnAwake();
        InitStatus();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopDigAudio();
    }

    private void InitStatus()
    {
        transform.SetParent(Global.mainScene);

        _woodGold = wood.transform.GetChild(0);
        // The recorded position is the reference for a full pot.
        _woodGoldHeight = _woodGold.localPosition;

        SetMinersStatus();
    }

    private void Update()
    {
        ActiveMinersWork();
        SetViewOfWood();
    }

    private void ActiveMinersWork()
    {
        // The check runs on frames whose count is divisible by 40.
        if (Time.frameCount % 40 != 0) return;

        bool active = !SavingPotMgr.Data.MoneyIsFull
            && Global.Camera.Status == CameraStatus.SavingPot;

        if (active && !particle.isPlaying)
        {
            particle.Play();

            // Any earlier loop is stopped before a new one starts, so only one digging sound
            // plays.
            StopDigAudio();
            ID_digging = AudioPlayer.Instance.Play(
                new AudioParms("Digging.mp3").Loop());
        }
        if (!active && particle.isPlaying)
        {
            particle.Stop();
            StopDigAudio();
        }

        SetMinersStatus();
    }

    private void StopDigAudio()
    {
        if (ID_digging != -1)
            AudioPlayer.Instance.Stop(ID_digging);
    }

    private void SetViewOfWood()
    {
        var data = SavingPotMgr.Data;
        long max = data.GetMaxStorageGold((uint)data.Level);
        // The fill ratio is Money divided by the level's maximum. For example, 300 out of 1200
        // gives 0.25. A maximum of 0 gives 0 and avoids dividing by zero.
        WoodGoldHightAndScale = max != 0 ? (float)data.Money / max : 0;
    }

    private void SetMinersStatus()
    {
        for (int i = 0; i < miners.Length; i++)
        {
            miners[i].SetWorkStatus(!SavingPotMgr.Data.MoneyIsFull);
        }
    }

    public void PlayMinersLevelUp()
    {
        AudioPlayer.Play("UpgradeBuy.mp3");
        // The star effect starts slightly above the first child's position.
        EventCenter.Invoke("StarFly", transform.GetChild(0).position + Vector3.up * 0.02f);

        foreach (var i in miners)
        {
            i.PlayLevelUpParticle();
        }
    }
}
