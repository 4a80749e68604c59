/*
 * Holds one wheel reward and turns it into display text. Money values are shortened, and other
 * types fill the value into a localized template keyed "Wheel.<type>". Carnival items use the
 * carnival manager's current type in that key, and WheelItemType lists the type strings.
 */
using UnityEngine;

public class WheelItem
{
    public int id;

    public string type;

    public long value;

    public WheelItem(int id, string type, long value)
    {
        this.id = id;
        this.type = type;
        this.value = value;
    }

    public string Content
    {
        get
        {
            switch(type)
            {
                case WheelItemType.Money:
                    return Utils.ShortenMoney(value, true);
                default:
                    // For type "shield" this looks up "Wheel.shield" and places value into its {0}
                    // slot.
                    return string.Format(Language.GetText(string.Format("Wheel.{0}", GetSpecificType()), true), value);
            }
        }
    }

    public string GetSpecificType()
    {
        switch(type)
        {
            case WheelItemType.Carnival:
                return MonoSingleton<CarnivalMgr>.Instance.CurrentType;
        }
        return type;
    }
}

public class WheelItemType
{
    public const string Money = "money";

    public const string Star = "starMutiple";

    public const string Attack = "fire";

    public const string Steal = "steal";

    public const string Energy = "tili";

    public const string Shield = "shield";

    public const string Carnival = "carnival";

    public const string Help = "help";

    public const string Destiny = "destiny";
}
