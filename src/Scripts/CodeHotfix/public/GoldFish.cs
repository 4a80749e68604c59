/*
 * A pet that appears in front of the camera for its skill and later drops coins. UseSkill plays a
 * sound, parents the pet to the camera and runs ShowTime. DripCoins is called separately: it plays
 * the skill motion and coin effect, then destroys the pet after 1.5 seconds.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class GoldFish : PetModel
{
    private static readonly Vector3 cameraPosition = new Vector3(0f, -1.5f, 6f);

    protected override void Awake()
    {
        base.Awake();
        id = PetID.goldFish;
    }

    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        AudioPlayer.Play("PetGoldFishSkill.mp3");
        // worldPositionStays is false, so later local positions are measured from the camera.
        transform.SetParent(Global.Camera.transform, false);
        yield return ShowTime();
    }

    public override IEnumerator ShowTime()
    {
        // Starts one unit below cameraPosition, turned 180 degrees about its up axis, and rises
        // into place in 0.3 seconds.
        transform.localPosition = cameraPosition + Vector3.down;
        transform.localEulerAngles = Vector3.up * 180;
        PlayHappyMotion();
        yield return transform.DOLocalMove(cameraPosition, 0.3f).WaitForCompletion();
    }

    public IEnumerator DripCoins()
    {
        PlaySkillMotion();
        GameObject effectObj = Instantiate(PetMgr.Instance.GetEffect(id));
        // Parented to the pet, so the effect follows it and is destroyed with it.
        effectObj.transform.SetParent(transform, false);
        AudioPlayer.Play("PetGoldFishCoins.mp3");
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}
