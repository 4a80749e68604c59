/*
 * Runs the first pet panel: Show activates it, fills the carry sockets and pages, and fades it in.
 * Hide fades it out and then deactivates it. A card click normally hides this panel and opens the
 * second one for that pet. While carry masking is on, the click instead assigns the pet to the
 * socket stored earlier by SetReplaceCache, and ReplaceCarry animates that change before clearing
 * the mask.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIPet1st : MonoBehaviour
{
    [SerializeField] private UIPetCarryArea carryArea;
    [SerializeField] private GameObject carryTip;
    [SerializeField] private GameObject[] effects;
    [SerializeField] private UIPet1stPages pages;

    private UIPetCarry replaceCache;

    public bool tipActive
    {
        set { carryTip.SetActive(value); }
    }

    private CanvasGroup canvasGroup;

    void Awake()
    {
        // The panel starts inactive and fully transparent, so the first Show fades it in from
        // zero.
        this.gameObject.SetActive(false);
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
    }

    void OnDestroy()
    {
        UIPetMgr.Instance.OnGameObjectDestroy(this);
    }

    public IEnumerator Show(System.Action callBack)
    {
        gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();

        carryTip.SetActive(false);

        carryArea.ShowCarries();

        yield return pages.Init(this);

        // Killing tweens on the canvas group stops a pending Hide fade from fighting this fade-in.
        // Its OnComplete does not run, so the object stays active.
        DOTween.Kill(canvasGroup);
        yield return canvasGroup.DOFade(1f, 0.4f).SetEase(Ease.Linear).WaitForCompletion();

        if (callBack != null)
        {
            callBack();
        }

        yield break;
    }

    public void Hide(float delay, Action callBack = null)
    {
        DOTween.Kill(canvasGroup);
        // The object is deactivated and the callback runs only when the fade completes, after any
        // delay.
        canvasGroup.DOFade(0f, 0.4f).SetDelay(delay).SetEase(Ease.Linear).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    public void OnCardClick(UIPetCard card)
    {
        // In masking mode a click picks a pet to carry instead of opening its details. During the
        // pet guide only card id 4 is accepted.
        if (UIPetMgr.Instance.IsCarryMasking)
        {
            if (card.id != 4 && GuideMgr.Instance.IsGuideingById(GuideID.Pet))
                return;

            if (PetMgr.Instance.OwnPet(card.id) && !PetMgr.Instance.IsCarried(card.id))
            {
                // Input stays disabled until the whole replacement animation finishes. Pets that
                // are not owned or are already carried just clear the mask, except during the
                // guide.
                GameStateUtils.DisableInputUntil(ReplaceCarry(card));
            }
            else if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            {
                UIPetMgr.Instance.MaskAll(false);
            }

            return;
        }

        Hide(0f);
        CoroutineProxy.Start(UIPetMgr.Instance.Show2nd(card.id));
    }

    private IEnumerator ReplaceCarry(UIPetCard card)
    {
        // With no cached socket the coroutine ends at once, and the mask and flags are left
        // unchanged.
        if (replaceCache != null)
        {
            PetMgr.Instance.SetCarryStatus(card.id, replaceCache._socketType);

            var pos = replaceCache.transform.position;
            var pos2 = card.transform.position;

            AudioPlayer.Play("PetCarry.mp3");

            var cure = Instantiate(effects[0]).transform;
            cure.position = pos2;

            Destroy(cure.gameObject, 0.8f);

            yield return new WaitForSeconds(0.2f);

            //移動護身符
            var distance = (pos - pos2).magnitude / 10f;
            var time = 0f;
            var t2 = Instantiate(effects[1]).transform;
            var points = new Vector3[3];

            var offset = (pos + pos2) / 2f;
            points[0] = offset + UnityEngine.Random.onUnitSphere;
            points[0].z = offset.z;

            if (offset.x > pos.x)
            {
                points[1] = offset + new Vector3(UnityEngine.Random.value + 0.5f, UnityEngine.Random.value + 0.5f, 0f) * distance * 4;
                points[2] = offset - new Vector3(UnityEngine.Random.value + 0.5f, UnityEngine.Random.value + 0.5f, 0f) * distance * 4;
            }
            else
            {
                points[1] = offset + new Vector3(UnityEngine.Random.value + 0.5f, -UnityEngine.Random.value - 0.5f, 0f) * distance * 4;
                points[2] = offset - new Vector3(UnityEngine.Random.value + 0.5f, -UnityEngine.Random.value - 0.5f, 0f) * distance * 4;
            }

            offset = UnityEngine.Random.value > 0.5f ? points[1] : points[2];

            // The effect travels from the card to the socket as time/distance rises from 0 toward
            // 1.
            while (distance - time > 0)
            {
                t2.position = Bezier.GetPoint(pos2, offset, pos, time / distance);

                yield return null;
                time += Time.deltaTime;
            }

            Destroy(t2.gameObject, 0.1f);

            cure = Instantiate(effects[2]).transform;
            cure.position = pos;

            replaceCache.Init(carryArea, true);

            // Clearing the cache means a later click only replaces again after SetReplaceCache is
            // called once more.
            replaceCache = null;

            yield return new WaitForSeconds(0.5f);

            Destroy(cure.gameObject);

            UIPetMgr.Instance.MaskAll(false);

            UIPetMgr.Instance.HasChangedCarryStatus = true;
        }
    }

    public void OnSocketClick()
    {
        if (UIPetMgr.Instance.IsCarryMasking)
            return;

        UIPetMgr.Instance.MaskAll(true);
    }

    public void ScaleBackAllSockets()
    {
        carryArea.ScaleBackAll();
    }

    public void SetReplaceCache(UIPetCarry carry)
    {
        replaceCache = carry;
    }

    public Transform Get1stSocket()
    {
        return carryArea.Get1stSocket();
    }

    public UIPetCard FindCard(int id)
    {
        return pages.FindCard(id);
    }
}
