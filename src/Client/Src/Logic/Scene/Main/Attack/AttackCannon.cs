/*
 * Drives a cannon model through an attack cycle. Awake caches the rest pose and reads the
 * LoadShell and Prepare clip lengths. Prepare resets the pose, shows the preparing shell and
 * lights the looping flame once the shell's Shell_Prepare clip has played. TakeAim turns the
 * barrel toward a target, and Shoot and Shooted switch the animator's Shooting flag. Back and
 * SetVisibleOnUsePet slide the barrel down or up. The flame object is made once and kept, and its
 * looping sound is paused and resumed through the shared flameAudioId.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class AttackCannon : MonoBehaviour
{
    public Animator cannonAnimator;

    public Transform cannon;

    public Animator prepareShell;

    public GameObject petEffect;

    public GameObject attackEffect;

    public GameObject flamePrefab;

    public Transform flameContainer;

    public Transform loadShell;

    [SerializeField]
    private Texture2D[] _multipleTex;

    /// <summary>
    /// Length of the "LoadShell" clip found in Awake; it stays 0 if the controller has no clip of
    /// that name. LoadShell waits exactly this long in total.
    /// </summary>
    public float loadShellTime {get;private set;}

    public float prepareTime { get; private set; }

    private GameObject flame;
    private Vector3 initialPosition;
    private Vector3 initialEulerAngles;

    private Vector3 shellLaunchPosition;

    /// <summary>
    /// Stays -1 until flameActive first turns the flame on. After that the same looping sound id is
    /// only paused and unpaused.
    /// </summary>
    private int flameAudioId = -1;

    void Awake()
    {
        initialPosition = cannon.localPosition;
        initialEulerAngles = cannon.localEulerAngles;

        // Offset in the cannon's local space; GetShellLaunchPosition converts it to world space,
        // so it follows the barrel's current rotation and position.
        shellLaunchPosition = new Vector3(-1.73f, 4.74f, 0.16f);

        // Clips are matched by exact name; if a name appears more than once, the last clip's
        // length wins.
        foreach (AnimationClip clip in cannonAnimator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == "LoadShell")
            {
                loadShellTime = clip.length;
            }
            else if (clip.name == "Prepare")
            {
                prepareTime = clip.length;
            }
        }

        // Everything starts hidden until Prepare shows the preparing shell.
        loadShell.gameObject.SetActive(false);
        PetEffectActive(false);
        prepareShell.gameObject.SetActive(false);
        attackEffect.SetActive(false);
    }

    public void Prepare()
    {
        cannon.localPosition = initialPosition;
        cannon.localEulerAngles = initialEulerAngles;

        cannonAnimator.SetBool("Shooting", false);

        // Puts out the flame so it reappears only after OnLoadedShell's delay.
        flameActive = false;

        StartCoroutine(OnLoadedShell());

        loadShell.gameObject.SetActive(false);
        PetEffectActive(false);
        prepareShell.gameObject.SetActive(true);

        attackEffect.SetActive(false);
    }

    public void Ready()
    {
        prepareShell.gameObject.SetActive(false);
    }

    private IEnumerator OnLoadedShell()
    {
        // Waits the length of every clip named Shell_Prepare in turn. If there is none, the spark
        // sound plays at once.
        for (int i = 0; i < prepareShell.runtimeAnimatorController.animationClips.Length; ++i) 
        {
            AnimationClip clip = prepareShell.runtimeAnimatorController.animationClips[i];
            if (clip.name == "Shell_Prepare")
            {
                yield return new WaitForSeconds(clip.length);
            }
        }

        AudioPlayer.Play("AttackSparkBlowOut.mp3");
        yield return new WaitForSeconds(0.3f);
        flameActive = true;
    }

    /// <summary>
    /// Works in the XZ plane from the cannon's position. angle is the heading to goalPosition and
    /// relativeAngle is the heading to the island; their difference, in degrees, is subtracted from
    /// the rest yaw. Example: diff (1,0,1) gives 45°, island at (1,0,0) gives 0°, so yaw drops by
    /// 45. The barrel also tilts 10° on z.
    /// </summary>
    public IEnumerator TakeAim(Transform island, Vector3 goalPosition)
    {
        var nextAngle = initialEulerAngles;

        var diff = goalPosition - cannon.position;

        var angle = Mathf.Atan(diff.z / diff.x);

        diff = new Vector2(diff.x, diff.z);

        var relative = island.position - cannon.position;

        var relativeAngle = Mathf.Atan(relative.z / relative.x);

        nextAngle.y -= (angle - relativeAngle) * Mathf.Rad2Deg;
        nextAngle.z -= 10;

        PetEffectActive(false);

        cannon.DOLocalRotate(nextAngle, 0.2f);

        // The 0.5 s wait outlasts the 0.2 s rotation, so the barrel is already aimed when the
        // coroutine ends.
        yield return new WaitForSeconds(0.5f);
    }

    public void ShootFail()
    {
        cannon.DOLocalRotate(initialEulerAngles, 0.2f);
    }

    public void PetEffectActive(bool active)
    {
        petEffect.SetActive(active);
    }

    public void Shoot()
    {
        flameActive = false;
        cannonAnimator.SetBool("Shooting", true);
    }

    public void Shooted()
    {
        cannon.localPosition = initialPosition;
        cannon.localEulerAngles = initialEulerAngles;
        attackEffect.SetActive(false);
        cannonAnimator.SetBool("Shooting", false);

        PetEffectActive(false);
    }

    /// <summary>
    /// DOKill(false) stops running tweens on the barrel without completing them, so the new move
    /// starts from wherever the barrel is. After 0.25 s, it then lowers 2 units and tilts 10° over
    /// 1 s.
    /// </summary>
    public void Back()
    {
        cannon.DOKill(false);
        cannon.DOLocalMove(initialPosition + Vector3.down * 2, 1f).SetDelay(0.25f);
        cannon.DOLocalRotate(initialEulerAngles + Vector3.forward * 10, 1f).SetDelay(0.25f);
    }

    /// <summary>
    /// true tweens back to the rest pose; false gives the same lowered pose as Back, but with no
    /// delay.
    /// </summary>
    public void SetVisibleOnUsePet(bool value)
    {
        cannon.DOKill(false);
        cannon.DOLocalMove(initialPosition + Vector3.down * (value ? 0 : 2), 1f);
        cannon.DOLocalRotate(initialEulerAngles + Vector3.forward * (value ? 0 : 10), 1f);
    }

    /// <summary>
    /// The shell is parented under loadShell keeping its local transform. The spark sound plays 0.5
    /// s before the LoadShell clip ends; for example, a 1.5 s clip waits 1.0 s, plays the sound,
    /// then waits 0.5 s.
    /// </summary>
    public IEnumerator LoadShell(Transform shell, bool showEffect = false)
    {
        shell.SetParent(loadShell, false);

        loadShell.gameObject.SetActive(true);

        cannonAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("LoadShell"));

        float duration = 0.5f;
        yield return new WaitForSeconds(loadShellTime - duration);

        AudioPlayer.Play("AttackSparkBlowOut.mp3");
        yield return new WaitForSeconds(duration);

        loadShell.gameObject.SetActive(false);
        PetEffectActive(showEffect);
    }

    public Vector3 GetShellLaunchPosition()
    {
        return cannon.TransformPoint(shellLaunchPosition);
    }

    /// <summary>
    /// Evaluates to about 0.533 seconds.
    /// </summary>
    public float shootDelay { get { return 16 / 30.0f; } }

    public bool flameActive
    {
        get
        {
            // Reports true only when the flame exists and is itself active.
            return flame != null && flame.activeSelf;
        }

        set
        {
            // The flame is made once, on first set, and reused by later sets.
            if(flame == null) 
            {
                flame = GameObject.Instantiate(flamePrefab);
                flame.transform.SetParent(flameContainer, false);
            }

            flame.gameObject.SetActive(value);

            if (value)
            {
                // The first time the flame is lit, the looping sound starts and its id is kept.
                // Later lightings only unpause it.
                if (flameAudioId < 0)
                {
                    flameAudioId = AudioPlayer.Instance.Play(new AudioParms("AttackSparkLoop.mp3").Loop());
                }
                else
                {
                    AudioPlayer.Instance.UnPause(flameAudioId);
                }
            }
            else
            {
                AudioPlayer.Instance.Pause(flameAudioId);
            }
        }
    }
}
