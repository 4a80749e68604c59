/*
 * Runs the Octopus pet's steal skill. UseSkill blocks input while UseSkillInternal sends the
 * request and polls for the reply. A failure reopens the skill selector and destroys the Octopus.
 * On success, OnUseSkillResult has stored the island index, and ShowTime raises the Octopus out of
 * the sea above that island before the matching steal button is shaken. OnSelected replays the
 * splash, and OnDestroy cleans it up.
 */
using System.Collections;
using UnityEngine;

public class Octopus : PetModel
{
    private Vector3 finalRotation;
    private int islandIndex;
    private Transform _trans;
    private Transform _effect;

    protected override void Awake()
    {
        base.Awake();
        _trans = transform;
        id = 4;
    }

    public override IEnumerator PlayUIDetailShowMotion()
    {
        this.PlayUIDetailShowMotion(new Vector3(3.09f, 0.73f, -9.4f), 0.427177f, 1f);
        // The coroutine finishes one second after starting the motion.
        yield return new WaitForSeconds(1f);
    }

    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        yield return GameStateUtils.DisableInputUntil(UseSkillInternal(ht));
    }

    private IEnumerator UseSkillInternal(Hashtable ht = null)
    {
        // The model is doubled in size for the in-world skill display.
        _trans.localScale = Vector3.one * 2f;
        InitAndListenSkillRequest();
        PetMgr.Instance.UseSkill(4);
        while (true)
        {
            if (isUseRequestBack)
            {
                if (!useSkillSucc)
                {
                    UISkillSelector.CleanUsing();
                    CoroutineProxy.Start(UISkillSelector.Show(null));
                    Destroy(gameObject);
                    yield break;
                }
                PlaySkillMotion();
                yield return ShowTime();
                StealSelect.ShakeBtn(islandIndex);
                yield break;
            }
            yield return null;
        }
    }

    public override IEnumerator ShowTime()
    {
        var parms = new AudioParms("PetOctopusSkill1.mp3");
        AudioPlayer.Instance.Play(parms, null);
        // islandIndex comes from OnUseSkillResult, so this needs a successful reply first.
        var selfIsland = Global.stealController.islands[islandIndex].transform;
        var cameraTrans = Global.Camera.transform;
        // Keeping world position means the lerp below works in world space while the Octopus still
        // moves with the island.
        _trans.SetParent(selfIsland, true);
        Vector3 a = new Vector3(0f, Global.seaPlaneY, -25f);
        Vector3 b = selfIsland.position + Vector3.up * 3f;
        _trans.eulerAngles = Vector3.zero;
        _effect = Instantiate(PetMgr.Instance.GetEffect(4)).transform;
        _effect.SetParent(Global.stealController.transform);
        _effect.gameObject.SetActive(false);
        float num = 1f;
        float num2 = 0f;
        while (num2 < num)
        {
            // At 12.5% of the one-second rise (about 0.125 s), the splash appears once under the
            // model's grandchild, flattened onto the sea plane.
            if (!_effect.gameObject.activeSelf && num2 / num >= 0.125f)
            {
                _effect.gameObject.SetActive(true);
                Vector3 position = _trans.GetChild(0).GetChild(0).position;
                position.y = Global.seaPlaneY;
                _effect.position = position;
                AudioPlayer.Play("WaterSplash.mp3");
            }
            _trans.position = Vector3.Lerp(a, b, num2 / num);
            _trans.LookAt(cameraTrans);
            // Only the yaw from LookAt is kept, so the Octopus turns to face the camera without
            // tilting.
            _trans.eulerAngles = new Vector3(0f, _trans.eulerAngles.y, 0f);
            num2 += Time.deltaTime;
            yield return null;
        }
        // num2 grows in deltaTime steps and the last frame may stop short of 1, so the position is
        // snapped to the end point.
        _trans.position = b;
        yield return new WaitForSeconds(1.067f);
    }

    protected override void OnUseSkillResult(object obj)
    {
        base.OnUseSkillResult(obj);
        // islandIndex is only read on success; after a failure it stays at its previous value.
        if (!useSkillSucc)
        {
            return;
        }
        var hashtable = obj as Hashtable;
        islandIndex = (int)hashtable["index"];
    }

    /// <summary>
    /// Needs ShowTime to have run, since _effect is created there. The splash is hidden, then
    /// re-placed and reactivated after 1.7 s so it plays again.
    /// </summary>
    public IEnumerator OnSelected()
    {
        PlaySpecialMotion();
        AudioPlayer.Play("PetOctopusSkill2.mp3");
        _effect.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.7f);
        Vector3 position = _trans.GetChild(0).GetChild(0).position;
        position.y = Global.seaPlaneY;
        _effect.position = position;
        _effect.gameObject.SetActive(true);
        AudioPlayer.Play("WaterSplash.mp3");
    }

    private void OnDestroy()
    {
        // _effect is parented to the steal controller, not the Octopus, so it would otherwise
        // outlive it; the 1.5 s delay lets it finish.
        if (_effect != null)
        {
            Destroy(_effect.gameObject, 1.5f);
        }
    }
}
