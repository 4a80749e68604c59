/*
 * Runs the dungeon cannon's hold-to-aim shot. Handle starts Click, which swings a pointer while
 * the button is held, and PointUp ends the hold. The swing phase at release becomes a 0–1 zone,
 * sent with the hold time to DungeonSceneManager. Shoot then fires, follows the shell and raises
 * DungeonShellBomb. OnHandle marks the held button, and onShoot blocks a new shot until the whole
 * sequence ends.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Spine;

public class DungeonAttackController : MonoBehaviour
{
    private const float linearSubTime = 0.15f;
    private const float linearAddTime = 0.55f;
    private const float peakValue = 2f;

    private float startAngle = -90;

    [SerializeField]
    private RectTransform pointer;
    [SerializeField]
    private RectTransform dial;

    [SerializeField]
    private RectTransform circle;

    [SerializeField]
    private GameObject shell;


    [SerializeField] private GameObject cannonShootEffect;
    private float holdTime;
    /// <summary>
    /// Maps curve's -1..1 output to 0..1; for example, a hold of 0.625 s gives curve 0 and zone
    /// 0.5.
    /// </summary>
    private float zone {
        get {
            return (curve(holdTime) + 1) / 2f;
        }
    }
    public SkeletonGraphic cannonAni;

    private bool onShoot = false;

    private bool OnHandle = false;

    private float period;

    private void Awake()
    {
        // About 0.7 s, the rising time plus the falling time, so curve repeats with this cycle.
        period = 0.70000005f;
        shell.gameObject.SetActive(false);
        cannonShootEffect.SetActive(false);
    }

    private void OnEnable()
    {
        cannonAni.ChangeAnimation("huxi",true,1f);
    }

	/// <summary>
	/// In the first 0.55 s of each cycle the value rises from -1 along a power curve: 0.1 s gives
	/// about -0.8 and 0.55 s about 0.88. It then falls linearly from 1 to -1 over the last 0.15 s,
	/// so 0.625 s gives 0.
	/// </summary>
	private float curve(float inputX)
	{
		if (inputX % period < linearAddTime)
		{
            return -1 + Mathf.Pow(inputX % period, 1.3f) * (2f / Mathf.Pow(linearAddTime, 1.2f));
        }
        else
        {
            return 1 + ((inputX % period) - linearAddTime) * (-2 / linearSubTime);
        }
	}

    public void Handle()
    {
        // With no shells left, the press offers a share or, outside the guide, a quick purchase
        // instead of firing.
        if (MonoSingleton<DungeonMgr>.Instance.Data.shellNum <= 0)
        {
            if (MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("dungeonShare"))
            {
                MonoSingleton<SocialShareMgr>.Instance.Show("dungeonShare", null, true);  
            }
            else
            {
                //快捷购买
                if (!MonoSingleton<DungeonMgr>.Instance.Data.isGuiding)
                {
                    QuickBuyProp.Buy("dungeongun", new ReportModules(ReportPrimaryModuleID.dungeon));
                }   
            }
            
            return;
        }
        // A press is ignored while a hold or shot is running, or when battle time or remaining HP
        // is used up.
        if (OnHandle || onShoot || MonoSingleton<DungeonMgr>.Instance.Data.joinBattleRemainTime <= 0 || MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp <= 0)
            return;
        OnHandle = true;
        StartCoroutine(Click());
    }

    public void PointUp()
    {
        OnHandle = false;
    }

    IEnumerator HoldAni()
    {
        cannonAni.ChangeAnimation("press", false, 1f);
        var t = cannonAni.SkeletonData.FindAnimation(cannonAni.startingAnimation);
        if (t != null)
        {
			yield return new WaitForSeconds(t.Duration);
			yield return new WaitForEndOfFrame();
			// If the firing animation has already replaced the press pose, the looping hold pose
			// is skipped.
			if (cannonAni.startingAnimation != "dapao")
            {
                cannonAni.ChangeAnimation("press_loop", true, 1f);
            }
        }

    }

    IEnumerator Click()
    {
        Image pointerImg = pointer.GetComponent<Image>();
        Image pointerCircle = circle.GetComponent<Image>();
        Image pointerDialImg = dial.GetComponentInChildren<Image>();
        onShoot = true;
        pointerImg.DOKill();
        pointerDialImg.DOKill();
        pointerCircle.DOKill();
        pointerDialImg.DOFade(1,0.3f);
        pointerImg.DOFade(1, 0.3f);
        pointerCircle.DOFade(1, 0.3f);

        StartCoroutine(HoldAni());
		float startTime = Time.time;
		while (OnHandle)
        {
            holdTime = Time.time - startTime;
            // startAngle -90 times curve turns the pointer between +90 and -90 degrees about Z.
            pointer.transform.localEulerAngles = Vector3.forward * startAngle * curve(Time.time - startTime);
            yield return null;
        }
        MonoSingleton<DungeonSceneManager>.Instance.RequestShoot(zone, holdTime);
        yield return Shoot();
        onShoot = false;
    }

    IEnumerator Shoot()
    {
        // Waits until HoldAni has shown a press pose, so the firing animation never starts before
        // it.
        while (cannonAni.startingAnimation != "press" && cannonAni.startingAnimation != "press_loop")
        {
            yield return new WaitForEndOfFrame();
        }
        cannonAni.ChangeAnimation("dapao", false, 1f);
        var t = cannonAni.SkeletonData.FindAnimation(cannonAni.startingAnimation);
        if (t != null)
        {
            yield return new WaitForSeconds(t.Duration * 0.3f);
			cannonShootEffect.gameObject.SetActive(false);
			// Turning the effect and shell off and then on restarts them for this shot.
			cannonShootEffect.gameObject.SetActive(true);
            MonoSingleton<DungeonSceneManager>.Instance.ShootAudio();

            shell.gameObject.SetActive(false);
            shell.gameObject.SetActive(true);
            Vector3 pos = Vector3.zero;
            yield return MonoSingleton<DungeonSceneManager>.Instance.SetBossLayer();
            // The shell's first child stays active while in flight, and its last seen position
            // becomes the bomb position.
            while (shell.transform.GetChild(0).gameObject.activeSelf)
            {
                pos = shell.transform.position;
                yield return null;
            }
            cannonShootEffect.gameObject.SetActive(false);
			shell.gameObject.SetActive(false);
			// The child is re-enabled so the next shot's flight wait works again.
			shell.transform.GetChild(0).gameObject.SetActive(true);

			Image pointerImg = pointer.GetComponent<Image>();
			pointerImg.DOKill();
			pointerImg.DOFade(0, 0.5f);
			Image pointerCircle = circle.GetComponent<Image>();
			pointerCircle.DOKill();
			pointerCircle.DOFade(0, 0.5f);
			Image pointerDialImg = dial.GetComponent<Image>();
			pointerDialImg.DOKill();
			pointerDialImg.DOFade(0, 0.5f);

			yield return new WaitForEndOfFrame();
			cannonAni.ChangeAnimation("huxi",true,1f);
            Hashtable table = new Hashtable();
            table.Add("zone", zone);
            table.Add("pos", pos);
            EventCenter.Invoke("DungeonShellBomb", table);
        }
    }


}
