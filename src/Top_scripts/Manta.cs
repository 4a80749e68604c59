/*
 * Runs the Manta pet's attack skill, with its effects and camera moves. UseSkill hides the attack
 * UI, sends the skill request through PetMgr, and polls each frame until isUseRequestBack turns
 * true. OnUseSkillResult stores shieldNum and mercy from the result, and the rest of the sequence
 * reads them. On success, the model is pinned under the camera and TimeLine plays two timed
 * passes, each breaking one shield or missing. Update drops a splash where the tail meets the sea
 * plane. DestroyAll removes the effects and the Manta itself on both the success and the failure
 * path.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Manta : PetModel
{
    [SerializeField]
    private Transform tail;
    [SerializeField]
    private PetShadow shadow;
    private Transform effect;
    private Transform shield;
    private Transform shield2;
    private Transform shine;
    private Transform shoot;
    private Transform splash;
    /// <summary>
    /// Shields reported by the result: 0 means both passes miss, 1 breaks only the first, 2 or more
    /// breaks both.
    /// </summary>
    private int _shieldNum;
    /// <summary>
    /// When true, a failed request leaves the cannon hidden and does not retry the attack.
    /// </summary>
    private bool _mercy;

    protected override void Awake()
    {
        base.Awake();
        id = 7;
        // The tail and shadow stay hidden until the skill actually plays; SetModelStatus and
        // TimeLine switch them on.
        tail.gameObject.SetActive(false);
        shadow.enabled = false;
    }

    private void Update()
    {
        // splash is only created in SetEffects, so nothing happens before the skill starts.
        if (!splash)
            return;
        // Once activated the splash is never deactivated, so it fires only the first time the tail
        // reaches the sea plane.
        if (!splash.gameObject.activeSelf)
        {
            if (tail.position.y <= Global.seaPlaneY)
            {
                // Deactivating before moving and reactivating makes the effect start fresh at the
                // new position.
                splash.gameObject.SetActive(false);
                splash.position = tail.position;
                splash.gameObject.SetActive(true);
            }
        }
    }

    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        AttackTargetPanel.Hide();
        AttackSelect.Hide();
        MonoSingleton<AttackActionMgr>.Instance.SetCannonVisible(false);
        InitAndListenSkillRequest();
        PetMgr.Instance.UseSkill(7);
        SetEffects();
        while (true)
        {
            if (isUseRequestBack)
            {
                if (!useSkillSucc)
                {
                    UISkillSelector.CleanUsing();
                    // On failure with mercy set, the cannon stays hidden and the attack is not
                    // offered again.
                    if (!_mercy)
                    {
                        MonoSingleton<AttackActionMgr>.Instance.SetCannonVisible(true);
                        AttackController.Instance.OnAttackFailToTryAgain();
                    }
                    DestroyAll();
                    yield break;
                }
                SetModelStatus();
                PlaySkillMotion();
                yield return TimeLine();
                // Started through CoroutineProxy because DestroyAll removes this component's
                // GameObject right after.
                CoroutineProxy.Start(AttackController.Instance.ShowAttackResult());
                Global.userData.Money.ResumeValue();
                MonoSingleton<AttackActionMgr>.Instance.SetCannonVisible(true);
                if (_shieldNum <= 0)
                {
                    TopTip.Show(Language.GetText("Island.mantaAttackNull", true), 2f, null);
                }
                DestroyAll();
                yield break;
            }
            yield return null;
        }
    }

    private void SetEffects()
    {
        effect = Instantiate(PetMgr.Instance.GetEffect(7)).transform;
        effect.SetParent(PetMgr.Instance.Root);
        effect.gameObject.SetActive(true);
        shield = effect.FindChild("shield");
        shield.gameObject.SetActive(false);
        shine = effect.FindChild("bodyShine");
        shine.gameObject.SetActive(false);
        // Moved beside the tail with local offsets kept, so the shine follows the Manta's model
        // rather than the effect root; DestroyAll therefore destroys it separately.
        shine.SetParent(tail.parent, false);
        shoot = effect.FindChild("shoot");
        shoot.gameObject.SetActive(true);
        // Both shot sides start hidden; TimeLine reveals left after the first pass and right after
        // the second.
        shoot.FindChild("left").gameObject.SetActive(false);
        shoot.FindChild("right").gameObject.SetActive(false);
        // Splash uses the same effect index that Octopus uses for its water splash.
        splash = Instantiate(PetMgr.Instance.GetEffect(4)).transform;
        splash.gameObject.SetActive(false);
    }

    private void SetModelStatus()
    {
        // Parenting to the camera with a fixed local pose keeps the Manta framed in view while the
        // camera moves.
        transform.SetParent(Global.Camera.transform, false);
        transform.localScale = Vector3.one;
        transform.localEulerAngles = new Vector3(348.9571f, 308.2777f, 15.58673f);
        transform.localPosition = new Vector3(0.06f, 1.78f, 8.77f);
        tail.gameObject.SetActive(true);
    }

    public override IEnumerator ShowTime()
    {
        yield return TimeLine();
    }

    private IEnumerator TimeLine()
    {
        // The waits add up to 6.6 s (1.07+0.13+0.16+1+0.7+1+0.24+1+0.7+0.6), and the final loop
        // pads the whole timeline to 7.3 s.
        var startTime = Time.time;
        yield return new WaitForSeconds(1.07f);
        shadow.enabled = true;
        AudioPlayer.Play("PetMantaMove1.mp3");
        yield return new WaitForSeconds(0.13f);
        // Raising the camera 1 unit here and lowering it 1 unit near the end returns it to its
        // starting height.
        Global.Camera.transform.DOMoveY(Global.Camera.transform.position.y + 1f, 0.8f, false);
        yield return new WaitForSeconds(0.16f);
        if (_shieldNum > 0)
        {
            if (_shieldNum > 1)
            {
                // Cloned before shield is reparented, so the second pass has its own copy to show.
                shield2 = Instantiate(shield);
                shield2.gameObject.SetActive(false);
            }
            shield.SetParent(Global.attackIsland.transform, false);
            shield.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1f);
        shadow.enabled = false;
        yield return new WaitForSeconds(0.7f);
        if (_shieldNum > 0)
        {
            shine.gameObject.SetActive(true);
            AudioPlayer.Play("PetMantaBreak.mp3");
        }
        else
        {
            AudioPlayer.Play("PetMantaMiss.mp3");
        }
        shoot.FindChild("left").gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        shadow.enabled = true;
        AudioPlayer.Play("PetMantaMove2.mp3");
        yield return new WaitForSeconds(0.24f);
        if (_shieldNum > 1)
        {
            shield2.SetParent(Global.attackIsland.transform, false);
            shield2.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1f);
        shadow.enabled = false;
        yield return new WaitForSeconds(0.7f);
        if (_shieldNum > 1)
        {
            shine.gameObject.SetActive(true);
            AudioPlayer.Play("PetMantaBreak.mp3");
        }
        else
        {
            AudioPlayer.Play("PetMantaMiss.mp3");
        }
        shoot.FindChild("right").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        Global.Camera.transform.DOMoveY(Global.Camera.transform.position.y - 1f, 0.62f, false);
        while (Time.time - startTime < 7.3f)
        {
            yield return null;
        }
    }

    /// <summary>
    /// shield and shine were reparented out of effect, so destroying effect alone would leave them
    /// behind. The null checks cover the failure path, where shield2 was never created.
    /// </summary>
    private void DestroyAll()
    {
        Destroy(effect.gameObject);
        if (shield)
        {
            Destroy(shield.gameObject);
        }
        if (shield2)
        {
            Destroy(shield2.gameObject);
        }
        if (shine)
        {
            Destroy(shine.gameObject);
        }
        if (shoot)
        {
            Destroy(shoot.gameObject);
        }
        // The 2 s delay lets the splash finish playing after the Manta is gone.
        Destroy(splash.gameObject, 2f);
        Destroy(gameObject);
    }

    protected override void OnUseSkillResult(object obj)
    {
        base.OnUseSkillResult(obj);
        var data = (Hashtable)obj;
        // Either key may be absent; the field then keeps its previous value, 0 or false if never
        // set.
        if (data.ContainsKey("shieldNum"))
        {
            _shieldNum = (int)data["shieldNum"];
        }
        if (data.ContainsKey("mercy"))
        {
            _mercy = (bool)data["mercy"];
        }
    }
}
