/*
 * Each entry in the island upgrade list is tied to building slot _index and target level _level.
 * On each "BuildUpdate" event it reads the slot's current level and hp and the player's money. It
 * then classifies the entry as built, buyable, repairable or unavailable, and sets the price text,
 * repair and finished marks, outline, sketch material and button state to match. Clicks forward
 * _index to the parent UIIslandUpgrade.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using util;

#endregion

public class UIBuildItem : MonoBehaviour
{
    [SerializeField]
    private int _level;
    [SerializeField]
    private int _index;
    private Image _icon;
    private Image _fix;
    private Image _finish;
    private Text _price;
    private Button _btn;
    private PriceStyleManager _priceStyle;

    private void Awake()
    {
        Transform transform = base.transform;
        // Children are found by the names "i", "g" and "t", and "f" under the icon; a missing
        // child throws here.
        this._icon = transform.FindChild("i").GetComponentInChildren<Image>(true);
        this._fix = this._icon.transform.FindChild("f").GetComponentInChildren<Image>(true);
        this._finish = transform.FindChild("g").GetComponentInChildren<Image>(true);
        this._price = transform.FindChild("t").GetComponentInChildren<Text>(true);
        this._btn = transform.GetComponentInChildren<Button>(true);
        this._priceStyle = transform.GetComponentInChildren<PriceStyleManager>(true);
        // The parent window is looked up on each click rather than cached.
        this._btn.onClick.AddListener(() => base.GetComponentInParent<UIIslandUpgrade>().OnBuildClick(this._index));
        // The listener is added here and removed in OnDestroy. The entry shows nothing current
        // until the first "BuildUpdate" event arrives.
        EventCenter.AddListener("BuildUpdate", new UnityAction<object>(this.UpdateData));
    }

    /// <summary>
    /// With _level 3: level 3 at hp 1 is Builded, level 3 at hp 0.5 is Repair, level 2 at hp 0 or 1
    /// is Buy, level 2 at hp 0.5 is NoBuild, level 1 is NoBuild, and any level above 3 is Builded.
    /// </summary>
    private BuildStatus GetStatus(int level, float hp)
    {
        if ((level > this._level) || ((level == this._level) && hp == 1f))
        {
            return BuildStatus.Builded;
        }
        if ((level == this._level) && ((hp > 0f) && (hp < 1f)))
        {
            return BuildStatus.Repair;
        }
        if (this._level == (level + 1))
        {
            if (hp == 0f)
            {
                return BuildStatus.Buy;
            }
            if (hp == 1f)
            {
                return BuildStatus.Buy;
            }
        }
        return BuildStatus.NoBuild;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("BuildUpdate", new UnityAction<object>(this.UpdateData));
    }

    private void UpdateData(object parms)
    {
        int level = Global.islandData.buildings[this._index];
        float hp = Global.islandData.buildingHps[this._index];
        long num2 = Global.userData.Money.Value;
        if (level == 0)
        {
            // A slot at level 0 has its hp forced to 0, so the level 1 entry offers Buy whatever
            // hp is stored.
            hp = 0f;
        }
        switch (this.GetStatus(level, hp))
        {
            case BuildStatus.Buy:
            {
                long num4 = Global.islandData.config.GetBuildingPrice(this._index, this._level - 1);
                // The format string is chosen by whether the money covers the price and is filled
                // with the formatted price. The price looked up is the one for _level minus one in
                // this slot.
                this._price.text = string.Format((num4 > num2) ? UIIslandUpgrade.DisableMoneyNotEnough : UIIslandUpgrade.AbleTxt, Utils.FormatNum(num4));
                this._price.enabled = true;
                this._finish.enabled = false;
                this._fix.enabled = false;
                this._priceStyle.UpdateData(num4 <= num2);
                this._icon.material = null;
                this._btn.interactable = true;
                break;
            }
            case BuildStatus.Repair:
            {
                // Repair costs the missing share of the price, rounded up. For example, a price of
                // 1000 at hp 0.75 gives 250.
                long num3 = Mathf.CeilToInt(Global.islandData.config.GetBuildingPrice(this._index, this._level - 1) * (1f - hp));
                this._price.text = string.Format((num3 > num2) ? UIIslandUpgrade.DisableMoneyNotEnough : UIIslandUpgrade.AbleTxt, Utils.FormatNum(num3));
                this._finish.enabled = false;
                this._fix.enabled = true;
                this._price.enabled = true;
                this._priceStyle.UpdateData(num3 <= num2);
                this._icon.material = null;
                this._btn.interactable = true;
                break;
            }
            // Built entries hide the price but stay clickable, so the click still reaches
            // OnBuildClick.
            case BuildStatus.Builded:
                this._price.enabled = false;
                this._finish.enabled = true;
                this._fix.enabled = false;
                this._icon.material = null;
                this._btn.interactable = true;
                break;

            case BuildStatus.NoBuild:
                this._price.text = string.Format(UIIslandUpgrade.DisableTxt, Utils.FormatNum(Global.islandData.config.GetBuildingPrice(this._index, this._level - 1)));
                this._price.enabled = true;
                this._priceStyle.UpdateData(false);
                this._finish.enabled = false;
                this._fix.enabled = false;
                this._icon.material = UIIslandUpgrade.buildSketch;
                this._btn.interactable = false;
                break;
        }
    }

    private enum BuildStatus
    {
        Builded,
        Buy,
        Repair,
        NoBuild
    }
}
