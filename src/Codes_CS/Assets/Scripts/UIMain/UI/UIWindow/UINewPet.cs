/*
 * Shows the pop-up that announces a newly obtained pet. A static entry coroutine loads and
 * instantiates the window prefab and four effect prefabs on the first call only. It stores the pet
 * id and callback on the shared instance, then runs a timed reveal of the pet's patch, texts, 3D
 * model, voice lines and scaled-in elements. Pressing OK waits for pet data to finish loading and
 * scales the elements out. For most pets it also plays an effect that travels between two points,
 * then hides the popup, clears the showing flag and invokes the callback. Destroying the instance
 * unloads the static requests.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class UINewPet : MonoBehaviour
{
    /// <summary>
    /// Set once by Initialize; later Show calls reuse it, so each call overwrites the stored
    /// callback and pet id.
    /// </summary>
    public static UINewPet Instance;
    /// <summary>
    /// The request handles are static so OnDestroy can unload every prefab that Initialize loaded.
    /// </summary>
    static GameAssetRequest request;

    private static GameAssetRequest requestPatch;
    private static GameAssetRequest requestCenter;
    private static GameAssetRequest requestLine;
    private static GameAssetRequest requestHit;

    private Transform newPetPatch;
    private Transform effectContainer;
    private Transform effectCenter;
    private Transform effectLine;
    private Transform effectHit;

    public UnityEngine.UI.Text petName;
    public UnityEngine.UI.Text petSkillInfo;
    public Popup popup;
    PetShow pet;
    [SerializeField]
    Transform[] hideList;
    [SerializeField]
    GameObject effect;
    /// <summary>
    /// Set at the start of Show and cleared only at the end of Hide, after the popup has closed.
    /// </summary>
    static public bool isShowing { get; private set; }

    System.Action _callBack;

    int getPetId;

    public static IEnumerator Show(int petId, System.Action callBack)
    {
        isShowing = true;

        // Input stays disabled while the prefabs load and again for the whole reveal.
        yield return GameStateUtils.DisableInputUntil(Initialize());

        // Assigned only after Initialize, because Instance can still be null before it runs.
        Instance._callBack = callBack;
        Instance.getPetId = petId;

        yield return GameStateUtils.DisableInputUntil(Instance.ShowInternal());
    }

    static IEnumerator Initialize()
    {
        // Each load yields on its request before instantiating, so the prefabs arrive one after
        // another.
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/UI/UI_NewPet");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject obj = GameObject.Instantiate(prefab);
            Instance = obj.GetComponent<UINewPet>();

            requestPatch = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetPatch");
            yield return requestPatch;
            Instance.newPetPatch = GameObject.Instantiate(requestPatch.asset as GameObject).transform;
            Instance.newPetPatch.gameObject.SetActive(false);

            // Center, line and hit are parented here so one Destroy in OnDestroy removes all
            // three. The patch is kept outside this container.
            Instance.effectContainer = new GameObject("NewPetEffects").transform;

            requestCenter = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetCenter");
            yield return requestCenter;
            Instance.effectCenter = GameObject.Instantiate(requestCenter.asset as GameObject).transform;
            Instance.effectCenter.SetParent(Instance.effectContainer);
            Instance.effectCenter.gameObject.SetActive(false);

            requestLine = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetLine");
            yield return requestLine;
            Instance.effectLine = GameObject.Instantiate(requestLine.asset as GameObject).transform;
            Instance.effectLine.SetParent(Instance.effectContainer);
            Instance.effectLine.gameObject.SetActive(false);

            requestHit = GameAssets.LoadAsync<GameObject>("Effects/Effect_NewPet/newPetHit");
            yield return requestHit;
            Instance.effectHit = GameObject.Instantiate(requestHit.asset as GameObject).transform;
            Instance.effectHit.SetParent(Instance.effectContainer);
            Instance.effectHit.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowInternal()
    {
        // The patch and effect start hidden and the listed elements start at zero scale, so both
        // can appear later in the reveal.
        newPetPatch.gameObject.SetActive(false);
        effect.SetActive(false);
        yield return new WaitForSeconds(0.05f);

        for (int i = 0, cnt = hideList.Length; i < cnt; i++)
        {
            hideList[i].localScale = Vector3.zero;
        }

        CoroutineProxy.Start(popup.Show(0.79f));
        this.SetTexts();

        PetData petData = PetMgr.Instance.GetData(getPetId);

        Texture2D petIcon = petData.PatchData.IconSprite.texture;
        // The true argument includes inactive children. Reading .material gives each renderer its
        // own material copy, which then takes the pet's icon texture.
        MeshRenderer[] pathes = newPetPatch.FindChild("patchs").GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0, cnt = pathes.Length; i < cnt; i++)
        {
            pathes[i].material.mainTexture = petIcon;
        }

        newPetPatch.gameObject.SetActive(true);
        AudioPlayer.Play("NewPet.mp3");
        // The model, voice and effect start 1.7 seconds after the patch and jingle.
        yield return new WaitForSeconds(1.7f);
        this.ShowPetModel();
        this.SetAudio();
        effect.SetActive(true);
        WaitForSeconds wt = new WaitForSeconds(0.2f);

        // Elements grow in reverse order, 0.2 s apart. With three entries, index 2 starts at 0 s,
        // 1 at 0.2 s and 0 at 0.4 s; each 0.4 s tween means the last one finishes at 0.8 s.
        for (int i = hideList.Length - 1; i >= 0; i--)
        {
            hideList[i].DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
            yield return wt;
        }
    }

    void SetTexts()
    {
        // The key is built from the id, so pet 3 reads "Pet.name3".
        petName.text = Language.GetText("Pet.name" + this.getPetId.ToString());
        // When the "pet" feature is open, the short skill text is followed by the check-more link.
        // Otherwise the text shows the unlock star requirement, or stays empty if there is no
        // unlock data.
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet"))
        {
            string link = Language.GetText("Pet.checkMore");
            petSkillInfo.text = string.Format("{0}{1}", Language.GetText(string.Format("Pet.shortSkill{0}", this.getPetId)), link);
        }
        else
        {
            FucUnlockData unlockData = MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("pet");
            if (unlockData == null)
            {
                petSkillInfo.text = string.Empty;
                return;
            }
            petSkillInfo.text = string.Format(Language.GetText("UI.Pet.Unlock.desc"), unlockData.star);
        }
    }

    void ShowPetModel()
    {
        PetCameraController.Instance.DrawPet(getPetId, false, Vector3.down * 1.5f, 42f);
    }

    void SetAudio()
    {
        // Pet 4 gets two guide clips, at 1 s and 5 s. Other pets get one clip after 1 s, with pet
        // 7 using its own file.
        if (getPetId == 4)
        {
            StartCoroutine(PlayAudio());
        }
        else
        {
            StartCoroutine(PlayAudioOther(getPetId));
        }
    }

    IEnumerator PlayAudio()
    {
        yield return new WaitForSeconds(1f);
        GuideAudioPlayer.Instance.PlayAudio("PetGuide_newPet.mp3", 0f);
        yield return new WaitForSeconds(4f);
        GuideAudioPlayer.Instance.PlayAudio("NewGuide_14_2.mp3", 0f);
    }

    IEnumerator PlayAudioOther(int petid)
    {
        yield return new WaitForSeconds(1f);
        if (petid == 7)
        {
            GuideAudioPlayer.Instance.PlayAudio("pet_7_1.mp3", 0f);
        }
        else
        {
            GuideAudioPlayer.Instance.PlayPetAudio(petid);
        }
    }

    public void OnOKClick()
    {
        CoroutineProxy.Start(Hide());
    }

    IEnumerator Hide()
    {
        GuideAudioPlayer.Instance.StopPetAudio();
        // Shows the loading indicator until PetMgr finishes, because the check below reads its ID
        // list.
        if (PetMgr.Instance.IsLoading)
        {
            yield return GameStateUtils.ActiveLoadingUntil(delegate()
            {
                return PetMgr.Instance.IsLoading == false;
            });
        }

        // With no pet IDs, a network error is shown and the coroutine ends without hiding the
        // window or calling back.
        if (PetMgr.Instance.GetAllIDs().Count <= 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }

        WaitForSeconds wt = new WaitForSeconds(0.2f);

        // Elements shrink in forward order, 0.2 s apart, each over 0.3 s.
        for (int i = 0, cnt = hideList.Length; i < cnt; i++)
        {
            hideList[i].DOScale(0f, 0.3f).SetEase(Ease.InBack);
            yield return wt;
        }

        PetCameraController.Instance.HideDraw(false);
        // Pet 2 skips the travelling effect. Other pets start it through CoroutineProxy, so it
        // runs alongside popup.Hide.
        if (this.getPetId != 2)
        {
            CoroutineProxy.Start(ShowHideEffect());
        }

        yield return popup.Hide();

        isShowing = false;
        if (_callBack != null)
        {
            _callBack();
        }
    }

    IEnumerator ShowHideEffect()
    {
        yield return new WaitForSeconds(0.1f);

        AudioPlayer.Play("ShowFucUnlockAni.mp3");

        effectCenter.gameObject.SetActive(true);
        effectLine.gameObject.SetActive(true);

        Transform fromTrans = ActivityCenterUI.Instance.ActSwitchTrans;
        // Reading index 2 needs hideList to hold at least three entries.
        Vector3 toPos = hideList[2].position;
        if (fromTrans != null)
        {
            // t counts down from 0.5, so the lerp factor runs from 1 to 0. The line moves from
            // toPos to fromTrans, for example reaching the midpoint at t = 0.25.
            float t = 0.5f;
            while (t > 0)
            {
                effectLine.position = Vector3.Lerp(fromTrans.position, toPos, t / 0.5f);
                yield return null;
                t -= Time.deltaTime;
            }

            effectCenter.gameObject.SetActive(false);
            effectLine.gameObject.SetActive(false);

            effectHit.gameObject.SetActive(true);
            // The hit effect plays at the source transform, where the line ended, for 1.5 s.
            effectHit.position = fromTrans.position;
            yield return new WaitForSeconds(1.5f);
            effectHit.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // The patch and effect container are not children of the window, so they are destroyed
        // here explicitly along with the static request unloads.
        if (request != null)
        {
            request.Unload();
        }
        if (newPetPatch != null)
        {
            Destroy(newPetPatch.gameObject);
        }
        if (effectContainer != null)
        {
            Destroy(effectContainer.gameObject);
        }
        if (requestPatch != null)
        {
            requestPatch.Unload();
        }
        if (requestCenter != null)
        {
            requestCenter.Unload();
        }
        if (requestLine != null)
        {
            requestLine.Unload();
        }
        if (requestHit != null)
        {
            requestHit.Unload();
        }
    }
}
