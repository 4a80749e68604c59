/*
 * Holds shared prefabs, pools and sprite references. PreLoadAssets loads the loading screen,
 * global canvas and black mask, then sets up TopTip. LoadAssets requests the main UI, wheel and
 * effect prefabs through Request and waits for them, then stores them and builds two object pools
 * and a persistent container. Unload tears down what LoadAssets built; the three preloaded prefabs
 * are not in _requests, so Unload leaves them loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalAssets : MonoBehaviour
{
    public NickImgAsset nickAssets;
    public PetAndPropSpriteAssets petAndPropIcon;
    public SpriteCache rewardAssets;
    public CurveRecord curves;
    public FriendSrcIconSprite friendSrcIcon;
    public Sprite[] puzzleSprites;
    public Material headMat;

    public GameObject loadingPrefab;
    public GameObject globalCanvasPrefab;
    public GameObject blackMask;

    public GameObject uiMainPrefab;
    public GameObject wheelPrefab;
    public GameObject friendsListPrefab;
    public GameObject emojiPrefab;
    public GameObject Splash;
    public GameObject ShiledPrefab;
    public GameObject BuildingDestoryPrefab;

    public ObjectPool BuildingDamagePool;
    public ObjectPool DefendBombPool;
    public Transform container;

    /// <summary>
    /// Holds only requests made through Request, which LoadAssets uses; Unload unloads these and
    /// empties the list.
    /// </summary>
    private List<GameAssetRequest> _requests = new List<GameAssetRequest>();

    private GameAssetRequest Request(string path)
    {
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>(path);
        _requests.Add(request);
        return request;
    }

    public IEnumerator PreLoadAssets()
    {
        GameAssetRequest loading = GameAssets.LoadAsync<GameObject>("Common/Loading");
        GameAssetRequest canvas = GameAssets.LoadAsync<GameObject>("Common/GlobalCanvas");
        GameAssetRequest mask = GameAssets.LoadAsync<GameObject>("Common/BlackMask");
        // All three loads start before the first wait; waiting on each in turn finishes once every
        // one is done.
        yield return loading;
        yield return canvas;
        yield return mask;
        loadingPrefab = loading.asset as GameObject;
        globalCanvasPrefab = canvas.asset as GameObject;
        blackMask = mask.asset as GameObject;
        // A failed login shows its tip before the login's own loading sets up the tips.
        yield return TopTip.Initialize();
    }

    public IEnumerator LoadAssets()
    {
        GameAssetRequest uiMain = Request("UI/UIMain");
        GameAssetRequest wheel = Request("Wheel/Wheel");
        GameAssetRequest friendsList = Request("UI/FriendsList");
        GameAssetRequest emoji = Request("UI/Emoji");
        GameAssetRequest splash = Request("Effect/Splash");
        GameAssetRequest shield = Request("Effect/Shield");
        GameAssetRequest destroy = Request("Effect/BuildingDestory");
        GameAssetRequest damage = Request("Effect/BuildingDamage");
        GameAssetRequest bomb = Request("Effect/DefendBomb");
        // Waits in list order; if LoadAssets runs twice before Unload, the earlier requests are
        // still listed and are waited on again.
        foreach (GameAssetRequest request in _requests)
        {
            yield return request;
        }
        uiMainPrefab = uiMain.asset as GameObject;
        wheelPrefab = wheel.asset as GameObject;
        friendsListPrefab = friendsList.asset as GameObject;
        emojiPrefab = emoji.asset as GameObject;
        Splash = splash.asset as GameObject;
        ShiledPrefab = shield.asset as GameObject;
        BuildingDestoryPrefab = destroy.asset as GameObject;
        BuildingDamagePool = new ObjectPool(damage.asset as GameObject, 10, false, true);
        DefendBombPool = new ObjectPool(bomb.asset as GameObject, 5, false, true);
        container = new GameObject("GlobalAssetsContainer").transform;
        DontDestroyOnLoad(container.gameObject);
    }

    public void Unload()
    {
        // A non-null damage pool marks a finished LoadAssets, which also built the bomb pool and
        // container destroyed with it.
        if (BuildingDamagePool != null)
        {
            BuildingDamagePool.Destroy();
            DefendBombPool.Destroy();
            Destroy(container.gameObject);
        }
        foreach (GameAssetRequest request in _requests)
        {
            request.Unload();
        }
        // Cleared so the next LoadAssets tracks only its own requests.
        _requests.Clear();
    }
}
