/*
 * Spawns a pet model under a render camera and turns "PetRawImg" messages into pet actions.
 * SetPetShow creates the model for an id, parents it under the camera's child named "GameObject",
 * applies the list pose and returns the camera's target texture for the UI. OnImgHandle is
 * registered in Awake and removed in OnDestroy. It reads a Hashtable holding "id" plus action
 * keys, and ignores the message unless a pet exists, is active and has that id. A quick press and
 * release plays a click reaction, while longer presses or drags rotate the pet back.
 */
using System.Collections;
using UnityEngine;

public class PetShow : MonoBehaviour
{
    [SerializeField]
    private Transform container;

    private Vector3 originPosition;
    

    /// <summary>
    /// Time of the last pointerDown; pointerUp compares against it to tell a tap (0.2 s or less)
    /// from a hold or drag.
    /// </summary>
    private float downTime;

    public PetModel pet { get; private set; }

    private void Awake()
    {
        EventCenter.AddListener("PetRawImg", OnImgHandle);
        // Saved so ResetPetPost can place the container relative to this starting spot.
        originPosition = container.localPosition;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("PetRawImg", OnImgHandle);
    }

    public Texture SetPetShow(int id, GameObject petCameraGo)
    {
        if (!PetMgr.Instance.CheckID(id))
        {
            // For an unknown id no model is created, and the caller gets null instead of a
            // texture.
            return null;
        }
        pet = Instantiate(PetMgr.Instance.GetModel(id)).GetComponent<PetModel>();

        Transform trans = petCameraGo.transform.FindChild("GameObject");
        pet.transform.SetParent(trans, false);
        // false selects the list pose (imgPos, imgScale) rather than the detail pose.
        ResetPetPost(false);

        Texture tex = petCameraGo.GetComponent<Camera>().targetTexture;
        return tex;
    }

    private void OnImgHandle(object obj)
    {
        if (pet == null || !pet.gameObject.activeInHierarchy)
        {
            return;
        }
        
        Hashtable ht = (Hashtable)obj;

        // The cast expects every message to carry an int "id"; a message for another pet is
        // dropped.
        if ((int)ht["id"] != pet.id)
        {
            return;
        }

        // show, pointerDown and pointerUp each return early, but click, rotate and gainShow are
        // not exclusive and can all act on one message.
        if (ht.ContainsKey("show") && (bool)ht["show"])
        {
            pet.StartCoroutine(pet.PlayUIDetailShowMotion());
            return;
        }

        if (ht.ContainsKey("pointerDown") && (bool)ht["pointerDown"])
        {
            downTime = Time.time;
            pet.StopRotateBack();
            return;
        }

        if (ht.ContainsKey("pointerUp") && (bool)ht["pointerUp"])
        {
            if (pet.isPlayingHappy)
            {
                return;
            }

            // Example: down at 3.00 s and up at 3.15 s gives 0.15 <= 0.2. Even then, the click
            // plays only if rotatingBack is false (not returning and turned at least 5 degrees)
            // and no hold is set; otherwise the pet rotates back.
            if (Time.time - downTime <= 0.2f && !pet.rotatingBack && !pet.holding)
            {
                GuideAudioPlayer.Instance.PlayPetAudio(pet.id);
                pet.StartCoroutine(pet.ShowClickMotion());
            }
            else
            {
                pet.RotateBack();
            }
            return;
        }

        if(ht.ContainsKey("click") && (bool)ht["click"])
        {
            if (pet.isPlayingHappy)
            {
                return;
            }

            if (!GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            {
                GuideAudioPlayer.Instance.PlayPetAudio(pet.id);
            }//新手引导界面不播放点击语音

            pet.StartCoroutine(pet.ShowClickMotion());
        }

        if (ht.ContainsKey("rotate"))
        {
            if (pet.isPlayingHappy)
            {
                return;
            }
            pet.OnRotate((float)ht["rotate"]);
        }

        if (ht.ContainsKey("gainShow") && (bool)ht["gainShow"])
        {
            pet.StartCoroutine(ShowGainMotion());
        }
    }

    /// <summary>
    /// Over about one second of game time, grows this object's first child from scale 0 to 1 and
    /// moves it along a Bezier curve through three fixed points. It then plays the pet's click
    /// reaction. It runs on the pet, so SetTexturePosition's StopAllCoroutines also ends it.
    /// </summary>
    private IEnumerator ShowGainMotion()
    {
        AudioPlayer.Play("cong.mp3");
        Transform child = transform.GetChild(0);
        float s = Time.time;
        float t = 0;
        while (t < 1)
        {
            child.localScale = Vector3.one * Mathf.Lerp(0, 1, t);

            child.localPosition = Bezier.GetPoint(new Vector3(0, -5, 10),
                                                new Vector3(0, 5, 8),
                                                new Vector3(0, -0.5f, 7),
                                                t);
            yield return 0;

            t = Time.time - s;
        }
        pet.StartCoroutine(pet.ShowClickMotion());
    }

    /// <summary>
    /// isModel picks the detail pose, and offset shifts the container from its Awake position; for
    /// example, (0,1,0) raises it one unit. Nothing happens before a pet exists.
    /// </summary>
    public void ResetPetPost(bool isModel, Vector3 offset = default(Vector3))
    {
        if (pet == null)
        {
            return;
        }
        container.localPosition = originPosition + offset;
        pet.SetTexturePosition(isModel);
    }

    public void ShowTailEffect()
    {
        if (pet == null)
        {
            return;
        }
        pet.ShowTailEffect();
    }

    public void DestoryTailEffect()
    {
        if (pet == null)
        {
            return;
        }
        pet.DestoryTailEffect();
    }
}
