/*
 * A pet whose skill swims it to a position, plays an effect there and then removes itself.
 * UseSkill needs a non-null Hashtable with a Vector3 under "pos".
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class ElectricEel : PetModel
{
    public Transform camFollower;

    protected override void Awake()
    {
        base.Awake();
        id = PetID.electricEel;
    }

    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        Vector3 target = (Vector3)ht["pos"];
        AudioPlayer.Play("PetElectricEelSkill.mp3");
        PlaySwimMotion();
        // Faces the target before the half-second move, which eases in.
        transform.LookAt(target);
        yield return transform.DOMove(target, 0.5f).SetEase(Ease.InQuad).WaitForCompletion();
        PlaySkillMotion();
        // The effect is not parented to the pet, so it stays after the pet is destroyed.
        GameObject effectObj = Instantiate(PetMgr.Instance.GetEffect(id));
        effectObj.transform.position = target;
        // ShowTime waits one second and then destroys the pet.
        yield return ShowTime();
    }

    public override IEnumerator ShowTime()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
