/*
 * Runs the island building panel: one instance loaded from a prefab, static entry points to show
 * and hide it, and building purchase and repair requests. Build charges the price and sets the new
 * level locally before the server replies. On failure it restores money, level, status and hp; on
 * success it takes the server's buildings, stars and money. CanBuildNum counts buildings whose
 * next step the player can afford; it is recomputed by Initialize and after every build. Events
 * tie the panel to the guide, the island's repair buttons and mini shield selection.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class UIIslandUpgrade : MonoBehaviour
{
    private static UIIslandUpgrade s_instance;
    /// <summary>
    /// Kept so OnDestroy can unload the prefab that Initialize loaded.
    /// </summary>
    private static GameAssetRequest s_request;

    /// <summary>
    /// Format strings with Unity rich-text color tags for the three price states their names give.
    /// </summary>
    public const string AbleTxt = "{0}";
    public const string DisableMoneyNotEnough = "<color=#ff4d4d>{0}</color>";
    public const string DisableTxt = "<color=#9a9a9a>{0}</color>";

    public static int CanBuildNum { get; private set; }
    /// <summary>
    /// True while a buy or repair request is waiting for the server. Both build entry points ignore
    /// new clicks until it clears.
    /// </summary>
    public static bool IsRequesting { get; private set; }

    [SerializeField]
    private Material _buildSketch;
    [SerializeField]
    private RectTransform _miniShieldRect;
    [SerializeField]
    private RectTransform _maskMiniShieldSelect;
    [SerializeField]
    private RectTransform _miniShieldGuideBuilding;

    private Popup _popup;

    public static Material buildSketch { get { return s_instance != null ? s_instance._buildSketch : null; } }
    /// <summary>
    /// These two need the instance loaded, while the other getters return null or false without it.
    /// </summary>
    public static RectTransform miniShieldRect { get { return s_instance._miniShieldRect; } }
    public static RectTransform MaskMiniShieldSelect { get { return s_instance._maskMiniShieldSelect; } }
    public static RectTransform miniShieldGuideBuilging { get { return s_instance != null ? s_instance._miniShieldGuideBuilding : null; } }
    public static bool Visible { get { return s_instance != null && s_instance._popup.visible; } }

    public static bool haveBuildings
    {
        get
        {
            // True once any building has a level above zero.
            foreach (int level in Global.islandData.buildings)
            {
                if (level > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private void Awake()
    {
        _popup = GetComponent<Popup>();
        _maskMiniShieldSelect.gameObject.SetActive(false);
        // Registered per instance and removed in OnDestroy.
        EventCenter.AddListener("HideMiniShieldUseUI", OnHideMiniShieldUseUI);
    }

    // The mini shield's use window closing ends the choice of a building; with its inset data (a shield used) the shield is set in the building.
    private void OnHideMiniShieldUseUI(object inset)
    {
        OnMaskClick();
        if (inset != null)
        {
            EventCenter.Invoke("InsetMiniShield", inset);
        }
    }

    public static IEnumerator Initialize()
    {
        if (s_instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Island/UI_IslandUpgrade");
            yield return s_request;
            s_instance = Instantiate(s_request.asset as GameObject).GetComponent<UIIslandUpgrade>();
            s_instance.gameObject.SetActive(false);
        }
        // Removing before adding registers each static handler once, however often Initialize
        // runs.
        EventCenter.RemoveListener("RequestRepair", OnRequestRepair);
        EventCenter.AddListener("RequestRepair", OnRequestRepair);
        EventCenter.RemoveListener("BuildCloseActive", OnBuildCloseActive);
        EventCenter.AddListener("BuildCloseActive", OnBuildCloseActive);
        // Recounts on every call, even when the instance already existed.
        CalculateBuildNum(null);
    }

    // The novice guide's build after its swipe to the island opens the panel (false), whose showing its finger waits on; its end closes it (true).
    private static void OnBuildCloseActive(object closed)
    {
        if ((bool)closed) Hide(); else Show();
    }

    // A repair button over a damaged building on the island (RepairButton) repairs it as the panel's cell does, the panel shown or not.
    private static void OnRequestRepair(object index)
    {
        if (!IsRequesting)
        {
            CoroutineProxy.Start(Build((int)index));
        }
    }

    public static void Show()
    {
        CoroutineProxy.Start(ShowInternal());
    }

    private static IEnumerator ShowInternal()
    {
        if (s_instance == null)
        {
            // Loads with input disabled only when the instance does not exist yet.
            yield return GameStateUtils.DisableInputUntil(Initialize());
        }
        // BuildUpdate is sent before the popup opens, so the cells show current data.
        EventCenter.Invoke("BuildUpdate", null);
        yield return s_instance._popup.Show();
        GuideMgr.Instance.InvokeEvent(GuideEvent.BuildActive, true);

        BackInfo info = new BackInfo(s_instance.name);
        // The back info lets the window system close the panel through Hide.
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
    }

    public static void Hide()
    {
        // Returns quietly when the panel is not loaded or is already hidden, so the guide event
        // and CloseWindow go out once per showing.
        if (s_instance == null || !s_instance._popup.visible)
        {
            return;
        }
        // Closes any mini shield selection before hiding.
        s_instance.OnMaskClick();
        GuideMgr.Instance.InvokeEvent(GuideEvent.BuildActive, false);
        CoroutineProxy.Start(s_instance._popup.Hide());
        EventCenter.Invoke("CloseWindow", new BackInfo(s_instance.name));
    }

    public void OnClose()
    {
        Hide();
    }

    public static void CalculateBuildNum(object args)
    {
        IslandData data = Global.islandData;
        int num = 0;
        long money = Global.userData.Money.Value;
        // Counts nothing when the config is missing. Max-level buildings give -1 and are never
        // counted.
        for (int i = 0; data.config != null && i < data.buildings.Length; i++)
        {
            long price = GetPrice(data, i);
            if (price >= 0 && price <= money)
            {
                num++;
            }
        }
        CanBuildNum = num;
    }

    // The price of the building's next step, as its cells show it (UIBuildItem): a damaged one's repair, else (standing or destroyed) its next level; -1 at the top.
    private static long GetPrice(IslandData data, int index)
    {
        int level = data.buildings[index];
        float hp = data.buildingHps[index];
        if (level > 0 && hp > 0f && hp < 1f)
        {
            // Repair costs the price of the current level scaled by the missing hp. Example: level
            // 3 with hp 0.25 and a level-2 price of 1000 gives ceil(1000 × 0.75) = 750.
            return Mathf.CeilToInt(data.config.GetBuildingPrice(index, level - 1) * (1f - hp));
        }
        if (level >= data.config.BuildingMaxLevel)
        {
            return -1;
        }
        return data.config.GetBuildingPrice(index, level);
    }

    public void OnBuildClick(int index)
    {
        // Clicks are ignored while the mini shield selection mask is up.
        if (!IsRequesting && !_maskMiniShieldSelect.gameObject.activeSelf)
        {
            // Runs on this instance; repair-button requests run through CoroutineProxy instead.
            StartCoroutine(Build(index));
        }
    }

    private static IEnumerator Build(int index)
    {
        IslandData data = Global.islandData;
        long price = GetPrice(data, index);
        // A building at max level needs no step, so nothing happens.
        if (price < 0)
        {
            yield break;
        }
        if (price > Global.userData.Money.Value)
        {
            // Shows the not-enough-money tip for two seconds without changing anything.
            TopTip.Show(Language.GetText("Toptip.moneyNotEnough"), 2f);
            yield break;
        }
        // A repair keeps the level while a purchase adds one.
        bool isRepair = data.buildings[index] > 0 && data.buildingHps[index] > 0f && data.buildingHps[index] < 1f;
        int level = data.buildings[index];
        float hp = data.buildingHps[index];
        // Level, hp and status are saved so a failed request can put them back.
        int status = data.GetBuildingStatus(index);
        int targetLevel = isRepair ? level : level + 1;
        data.SetBuildingStatus(index, targetLevel, 0);
        // Money is taken before the request, so the display drops at once.
        Global.userData.Money.Value -= price;

        IsRequesting = true;
        WWWForm form = new WWWForm();
        // The server's ids start at 1, so index 2 is sent as 3.
        form.AddField("id", index + 1);
        HTTPOperation operation = HTTP.Submit(isRepair ? "userplanet/repair/" : "userplanet/buy/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        IsRequesting = false;

        JsonData json = operation.GetJsonData();
        // A ret of 0 means the request succeeded.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            JsonData planet = JsonUtils.GetJson(json, "planet");
            // Stars keep their old value when the reply has none, and money falls back the same
            // way.
            Global.userData.stars = JsonUtils.GetInt(planet, "star", Global.userData.stars);
            data.ParseBuildings(planet, false);
            Global.userData.Money.Value = JsonUtils.GetLong(json, "money", Global.userData.Money.Value);
            // isShowStar is true only for a purchase, not for a repair.
            EventCenter.Invoke("Build", Utils.Hash("index", index, "targetLevel", targetLevel, "isShowStar", !isRepair));
            HandbookMgr.Instance.Check2Lighten();
            // The curse manager is told when the handbook's lit building reaches max level.
            if (index == HandbookMgr.Instance.LightBuild && data.buildings[index] >= data.config.BuildingMaxLevel)
            {
                IslandCurseMgr.Instance.OnBuildingComplete();
            }
            // A completed island closes the panel and starts looking for the next one. During the
            // novice guide the panel also closes after each build.
            if (data.isCompleted)
            {
                Hide();
                data.TryFindNewIsland(null);
            }
            else if (Global.userData.IsOnNoviceGuide)
            {
                Hide();
            }
        }
        else
        {
            // Refunds the price and restores level, status and hp exactly as they were before the
            // request.
            Global.userData.Money.Value += price;
            data.SetBuildingStatus(index, level, status);
            data.buildingHps[index] = hp;
        }
        // Both outcomes recount affordable builds and refresh the cells.
        CalculateBuildNum(null);
        EventCenter.Invoke("BuildUpdate", null);
    }

    public void OnMiniShieldClick()
    {
        // The selection mask also blocks OnBuildClick until OnMaskClick hides it.
        _maskMiniShieldSelect.gameObject.SetActive(true);
        EventCenter.Invoke("SelectMiniShieldProtect", null);
    }

    public void OnMaskClick()
    {
        _maskMiniShieldSelect.gameObject.SetActive(false);
        EventCenter.Invoke("MiniShieldSelectMaskHide", null);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("HideMiniShieldUseUI", OnHideMiniShieldUseUI);
        // Releases the prefab that Initialize loaded.
        s_request.Unload();
    }
}
