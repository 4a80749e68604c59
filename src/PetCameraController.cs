using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PetCameraController : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance. OnLogout clears it, so the next Instance access builds a fresh
    /// controller.
    /// </summary>
    private static PetCameraController s_cameracontroller;
    private Dictionary<int, GameObject> petCameras;
    private Dictionary<int, PetShow> pets;
    private Dictionary<int, Texture> petTextures;
    private Camera drawCam;
    //计数
    private int count;
    //预制
    private GameObject prefab;

    //Single Mode
    public static PetCameraController Instance
    {
        get
        {
            // The controller is created on first access. AddComponent runs Awake at once on this
            // new active object, so the dictionaries and the draw camera exist before Instance
            // returns.
            if (s_cameracontroller == null)
            {
                GameObject tempOBJ = new GameObject("PetCameraController");
                s_cameracontroller = tempOBJ.AddComponent<PetCameraController>();
            }
            return s_cameracontroller;
        }
    }

    void Awake()
    {
        count = 0;
        petCameras = new Dictionary<int, GameObject>();
        pets = new Dictionary<int, PetShow>();
        petTextures = new Dictionary<int, Texture>();
       
        // Lifts the whole rig 1000 units up, away from the rest of the scene. Passing true to
        // SetParent keeps that world position under PetMgr's root.
        transform.position = Vector3.up * 1000;
        transform.SetParent(PetMgr.Instance.Root, true);

        // This one shared camera is used only by DrawPet. Because it clears only depth at depth 2,
        // it draws the pet over whatever lower-depth cameras rendered. It starts disabled.
        drawCam = new GameObject("draw").AddComponent<Camera>();
        drawCam.clearFlags = CameraClearFlags.Depth;
        drawCam.depth = 2; 
        drawCam.transform.eulerAngles = new Vector3(7.5f, 0, 0); 
        drawCam.transform.SetParent(transform,true); 
        drawCam.enabled = false;

        EventCenter.AddListener("Logout", OnLogout);
    }

    void OnLogout(object obj)
    {
        // After the object is destroyed and the field is nulled, a later Instance call creates a
        // new controller with empty dictionaries.
        EventCenter.RemoveListener("Logout", OnLogout);
        Destroy(s_cameracontroller.gameObject);
        s_cameracontroller = null;
    }

    /// <summary>
    /// Builds a pet camera that renders into a square texture with a 24-bit depth buffer: 512 if
    /// isLarge, else 256. count names each camera uniquely and spaces them 30 units apart on x; the
    /// third camera added (count 2) sits at x = 60. count is never decreased.
    /// </summary>
    void AddPet(int id, bool isLarge = false)
    {
        RenderTexture rt ;
        if (isLarge)
        {
            rt = new RenderTexture(512,512,24);
        }
        else
        {
            rt = new RenderTexture(256,256,24);
        }
 
        rt.name = "PetCamera" + count;
        if (prefab == null)
        {
            prefab = GameAssets.Load<GameObject>("Sync/Sync_Pet/PetCamera");
        }

        GameObject go = GameObject.Instantiate<GameObject>(prefab);
        go.transform.SetParent(transform, false);
        go.name = "PetCamera" + count;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(30 * count, 0, 0);
        Camera temp = go.GetComponent<Camera>();
        // Any texture the instantiated camera already targets is destroyed before the new one is
        // assigned.
        if (temp.targetTexture)
        {
            DestroyImmediate(temp.targetTexture);
        }
        temp.targetTexture = rt;

        // Dictionary.Add throws on a repeated id, so callers must check ContainsKey first, as
        // NewPet does.
        petCameras.Add(id, go);
        count += 1;
    }

    //返回的texture的名字都是PetCamera+数字。
    public Texture getPetShow(int id ,bool isLarge = false)
    {
        // Returns null for ids that PetMgr rejects. Otherwise NewPet guarantees entries for the id
        // in all three dictionaries.
        if (!PetMgr.Instance.CheckID(id))
        {
            return null;
        }
        NewPet(id, isLarge);

        petCameras[id].SetActive(true);
        petCameras[id].GetComponent<Camera>().enabled = true;
        PlayMotion(id, motionType.idle);

        // Passes false here, whereas DrawPet passes true along with an offset.
        pets[id].ResetPetPost(false);

        return petTextures[id];

    }
    
    /// <summary>
    /// <para>唤出pet的正面位置</para>
    /// </summary>
    public void DrawPet(int id, bool showTailEffect = false, Vector3 offest = default(Vector3), float angle = 60)
    {
        if (!PetMgr.Instance.CheckID(id))
        {
            return;
        }

        NewPet(id);

        Transform tra = petCameras[id].transform;
        // Puts the draw camera 11 units behind the pet camera on its forward axis. The pet camera
        // is then disabled, so only drawCam renders the pet, straight to the screen.
        drawCam.transform.position = tra.position + -tra.forward * 11;
        tra.gameObject.SetActive(true);
        tra.GetComponent<Camera>().enabled = false;

        pets[id].ResetPetPost(true, offest);

        drawCam.enabled = true;
        drawCam.fieldOfView = angle;

        if (showTailEffect)
            pets[id].ShowTailEffect();
    }

    /// <summary>
    /// 隐藏DrawPet唤出的pet模型
    /// </summary>
    public void HideDraw(bool anim = false)
    {
        //DrawPet唤出pet后进入商品界面，需关闭摄像机防止遮挡其余界面
        if (!anim)
        {
            // With anim false this only disables drawCam. With anim true it only removes the tail
            // effects and leaves drawCam enabled.
            drawCam.enabled = false;
            return;
        }
        foreach(var pet in pets.Values)
        {
            pet.DestoryTailEffect();
        }
    }

    void NewPet(int id,bool isLarge = false)
    {
        // For an existing pet the texture is replaced only when the requested size differs. For
        // example, height 256 with isLarge true gives a new 512 texture, and petTextures is
        // updated so getPetShow returns it.
        if (petCameras.ContainsKey(id))
        {
            int height = petCameras[id].GetComponent<Camera>().targetTexture.height ;
            // && binds tighter than ||, so this reads (isLarge and 256) or (not isLarge and 512).
            if (isLarge && height == 256 || !isLarge && height == 512)
            {
                ResetImgSize(petCameras[id].GetComponent<Camera>(), isLarge);
                petTextures[id] = petCameras[id].GetComponent<Camera>().targetTexture;
            }
            return;
        }
        AddPet(id,isLarge);

        GameObject go = petCameras[id]; 

        // Entries are added only after AddPet has created the camera. The texture stored is
        // whatever SetPetShow returns.
        pets.Add(id, go.GetComponent<PetShow>());
        Texture tx = pets[id].SetPetShow(id,go);

        petTextures.Add(id,tx);
    }

    void ResetImgSize(Camera cam, bool isLarge)
    {
        if (isLarge)
        {
            cam.targetTexture = new RenderTexture(512, 512, 24);
        }
        else
        {
            cam.targetTexture = new RenderTexture(256, 256, 24);
        }
    }

    /// <summary>
    /// 重置摄像机,回到返回texture的状态。
    /// </summary>
    public void ResetCameraState()
    {
        // Deactivates every pet camera but keeps all entries; getPetShow activates one again.
        foreach (var go in petCameras.Values)
        {
            go.SetActive(false);
        }
    }

    void PlayMotion(int id, motionType type)
    {
        // Skips the call when there is no PetShow, no model, or the model is inactive.
        if (!pets.ContainsKey(id) || pets[id].pet == null || !pets[id].pet.gameObject.activeSelf)
        {
            return;
        }
        PetModel pet = pets[id].pet;
        switch (type)
        {
            case motionType.idle:
                pet.PlayIdleMotion();
                break;
            case motionType.swim:
                pet.PlaySwimMotion();
                break;
            case motionType.happy:
                pet.PlayHappyMotion();
                break;
            case motionType.special:
                pet.PlaySpecialMotion();
                break;
        }
    }

    /// <summary>
    /// <para>初始化生成pet预制，全部放到root下</para>
    /// </summary>
    public IEnumerator InitAll()
    {
        // Coroutine that builds one camera per id and yields a frame after each. Because it uses
        // Add, running it when any id already has entries throws.
        List<int> list = PetMgr.Instance.PetIDList; 
        for (int i = 0; i < PetMgr.Instance.PetIDList.Count; i++)
        {
           int id =list[i];
            pets.Add(id, null);
            petTextures.Add(id, null);

            AddPet(id);
            GameObject go = petCameras[id];
            go.SetActive(true);
            petCameras[id].GetComponent<Camera>().enabled = true;
            pets[id] = go.GetComponent<PetShow>();
            Texture tx = pets[id].SetPetShow(id, go);
            petTextures[id] = tx;
            yield return null;
        }
    }
}

public class PetChargeEffect
{
    /// <summary>
    /// There is one private instance, _effect, which holds the UI effect and a three-slot line
    /// array. Only slot 0 is used in this class.
    /// </summary>
    private PetChargeEffect() { _lines = new Transform[3]; }
    static PetChargeEffect _effect = new PetChargeEffect();

    static GameAssetRequest _requestUI;
    static GameAssetRequest _requestLine;

    PetChargeOnUI _ui;
    Transform[] _lines;

    static IEnumerator Instantiate1stLine()
    {
        // Loads and instantiates the line only when slot 0 is empty or its object was destroyed,
        // since Unity objects test false once destroyed.
        if(!_effect._lines[0])
        {
            _requestLine = GameAssets.LoadAsync<GameObject>("Common/PetEffectLine");
            yield return _requestLine;

            _effect._lines[0] = GameObject.Instantiate<GameObject>(_requestLine.asset as GameObject).transform;
            _effect._lines[0].SetParent(PetMgr.Instance.Root);
        }
    }

    public static IEnumerator ShowOnUI(Vector3 heartPos, Vector3 mainPos, Vector3 btnPos, Transform follow, System.Action callBackWhenRise)
    {
        if(!_effect._ui)
        {
            _requestUI = GameAssets.LoadAsync<GameObject>("Pet/UIChargeEffect");
            yield return _requestUI;

            _effect._ui = GameObject.Instantiate<GameObject>(_requestUI.asset as GameObject).GetComponent<PetChargeOnUI>();
            _effect._ui.transform.SetParent(PetMgr.Instance.Root, true);
        }

        yield return Instantiate1stLine();

        // Yielding the UI's Show coroutine makes ShowOnUI finish only when Show does.
        // CallBackOnUIFinish is passed along to release the UI load request.
        yield return _effect._ui.Show(heartPos, mainPos, btnPos, _effect._lines[0], follow, callBackWhenRise, _effect.CallBackOnUIFinish);
    }

    public static IEnumerator ShowOnUsing(Transform follow, float time = 0.5f)
    {
        // Loading time is subtracted from the duration. With time 0.5 and a 0.2 s load, the line
        // follows for about 0.3 s. If loading takes longer than time, the loop is skipped and the
        // line is shown and hidden in the same frame.
        float time1 = Time.time;
        yield return Instantiate1stLine();

        time -= Time.time - time1;
        _effect._lines[0].gameObject.SetActive(true);
        AudioPlayer.Play("petFeed.mp3");
        while (time > 0)
        {
            // Keeps the line at a fixed leftward offset from the followed transform each frame.
            _effect._lines[0].position = follow.position + Vector3.left * .26295f;
            yield return null;
            time -= Time.deltaTime;
        }
        _effect._lines[0].gameObject.SetActive(false);
    }

    void CallBackOnUIFinish()
    {
        // Unloads the UI asset request but keeps the instantiated _ui for reuse.
        if(_requestUI != null)
        {
            _requestUI.Unload();
        }
    }
}
