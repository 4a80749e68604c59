/*
 * Shark pet with id 6. Its skill parents a spawned effect to itself, adds a gravity-free Rigidbody
 * and an Autorotation component, and then hands itself to AttackActionMgr as a Shell in place of
 * the cannon's shell. The detail view uses a fixed position, scale and duration. The tail effect
 * is loaded and attached to a bone at most once per instance.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class Shark : PetModel
{
	protected override void Awake()
	{
		base.Awake();
		id = 6;
	}
	//播放拉开动画
	public override IEnumerator PlayUIDetailShowMotion()
	{
		PlayUIDetailShowMotion(new Vector3(3.09f,0.73f,-9.4f), 0.427177f, 0.5f);
		yield break;
	}

	public override IEnumerator UseSkill(Hashtable ht = null)
	{
		// The effect is parented to the shark with world position kept false, so it travels with
		// the shark once it is fired.
		GameObject effectObj = GameObject.Instantiate(PetMgr.Instance.GetEffect(6)) as GameObject;
		effectObj.transform.SetParent(transform, false);
		gameObject.AddComponent<Rigidbody>().useGravity = false;
		gameObject.AddComponent<Autorotation>();
		// The gravity-free Rigidbody added above means the shark moves as a shell without falling
		// under Unity physics.
		MonoSingleton<AttackActionMgr>.Instance.ReplaceShellWithPet(gameObject.AddComponent<Shell>(), 0.15f);
		AudioPlayer.Play("PetSharkSkill.mp3");
		// Only the effect's last child is destroyed, after the cannon's shell load time; the other
		// children stay parented to the shark.
		GameObject.Destroy(effectObj.transform.GetChild(effectObj.transform.childCount - 1).gameObject, MonoSingleton<AttackActionMgr>.Instance.Cannon.loadShellTime);
		yield break;
	}

	public override IEnumerator ShowTime()
	{
		yield break;
	}

    public override void ShowTailEffect()
    {
        // The null check makes repeated calls reuse the existing instance instead of stacking new
        // ones.
        if (tailEffect == null)
        {
            tailEffectPrefab = GameAssets.Load<GameObject>("Sync/Sync_Pet/TailEffect");
            tailEffect = GameObject.Instantiate(tailEffectPrefab) as GameObject;
            tailEffect.transform.SetParent(transform.Find("Shark/bone00/bone01"), false);
        }
    }
}
