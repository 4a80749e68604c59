/*
 * Holds one player property value read from JSON under a key, with display and notification
 * settings chosen per key by SetupConfig. Writing Value stores realValue. When the new value
 * differs from the last shown value, the write runs the key's change handler, updates ValueOnShow
 * and fires the key's EventCenter event with the new value. Icon, names and descriptions are
 * looked up by the same key, and ValueText uses a formatter when the key has one.
 */
using LitJson;
using System;
using UnityEngine;

public class UserPropertyData
{
    public long realValue;
    public string propertyKey;
    private string _description;
    /// <summary>
    /// Last value that notifications were raised for; it is compared with realValue so that writing
    /// the same value again fires nothing.
    /// </summary>
    private long _valueOnShow;
    public long ValueOnShow
    {
        get
        {
            return _valueOnShow;
        }
        private set
        {
            _valueOnShow = value;
        }
    }
    public long Value
    {
        get
        {
            return realValue;
        }
        // Writing realValue directly, since it is a public field, skips every notification until
        // ResumeValue or the next Value write.
        set
        {
            realValue = value;
            if (ValueOnShow != realValue)
            {
                // The handler runs before ValueOnShow is updated, so it still sees the previous
                // value.
                if (_onValueChangeHandler != null)
                {
                    _onValueChangeHandler(value);
                }
                ValueOnShow = realValue;
                if(!string.IsNullOrEmpty(_changeValueEventName))
                {
                    EventCenter.Invoke(_changeValueEventName, realValue);
                }
            }
        }
    }
    public int ValueInt
    {
        get
        {
            // The long is cast to int; in an unchecked context a value beyond int range keeps only
            // its low 32 bits.
            return (int)Value;
        }
    }
    public string ValueText
    {
        get
        {
            // Only money and diamond get a formatter in SetupConfig; every other key falls back to
            // plain ToString.
            if (_valueShowFormat != null)
            {
                return _valueShowFormat(Value);
            }
            else
            {
                return Value.ToString();
            }
        }
    }
    protected string _changeValueEventName;
    private Action<long> _onValueChangeHandler;
    private ValueShowFormatDelegate _valueShowFormat;
    private int _imageID;
    public int ImageID
    {
        get
        {
            return _imageID;
        }
        private set
        {
            _imageID = value;
        }
    }

    public UserPropertyData() { }
    public UserPropertyData(LitJson.JsonData json,string key)
    {
        propertyKey = key;
        // Value is set before SetupConfig runs, so the initial load fires no handler or event but
        // still moves ValueOnShow from 0 to the loaded value; a missing key yields 0.
        Value = JsonUtils.GetLong(json, propertyKey, 0);
        SetupConfig();
    }

    /// <summary>
    /// Re-assigns realValue through the setter, so notifications fire only if realValue was changed
    /// directly since the last Value write.
    /// </summary>
    public virtual void ResumeValue()
    {
        Value = realValue;
    }

    // 道具 Icon
    public UnityEngine.Sprite IconSprite
    {
        get
        {
            return Global.assets.rewardAssets.Get(propertyKey);
        }
    }
    public string NameForShop
    {
        get
        {
            return PropertyUtils.GetShopProductName(propertyKey);
        }
    }
    public string PropertyName
    {
        get
        {
            return PropertyUtils.GetPropertyNameText(propertyKey, -1);
        }
    }
    public string DescriptionForShop
    {
        get
        {
            return PropertyUtils.GetShopProductDescription(propertyKey);
        }
    }
    public string PropertyDescription
    {
        get
        {
            return PropertyUtils.GetPropertyDescription(propertyKey);
        }
    }
    /// <summary>
    /// Maps the key to an image id, an event name and, for some keys, a change handler and a
    /// formatter. Keys with no case get image id 0 and no event.
    /// </summary>
    protected void SetupConfig()
    {
        switch (propertyKey)
        {
            case "heart":
                ImageID = 202;
                _changeValueEventName = "HeartChanged";
                break;
            case "speaker":
                ImageID = 205;
                _changeValueEventName = "ChatHornChange";
                break;
            case "vip":
                ImageID = 204;
                _changeValueEventName = "VIPDaysIncrease";
                break;
            case "tongjiling":
                ImageID = 201;
                _changeValueEventName = "OnWantedCountChange";
                break;
            case "money":
                ImageID = 1;
                _changeValueEventName = "MoneyChanged";
                // Counts only gains toward the getMoney main mission: with ValueOnShow at 100 and
                // a new value of 150 it records 50, while a drop records nothing.
                _onValueChangeHandler = value => 
                {
                    if (value > ValueOnShow)
                    {
                        MonoSingleton<MissionMgr>.Instance.RecordMainMission("getMoney", value - ValueOnShow, string.Empty);
                    }
                };
                _valueShowFormat = Utils.FormatNum;
                break;
            case "tili":
                ImageID = 102;
                _changeValueEventName = "EnergyChanged";
                break;
            case "summon":
                ImageID = 206;
                _changeValueEventName = "SummonChanged";
                break;
            case "dungeongun":
                ImageID = 207;
                _changeValueEventName = "ShellChanged";
                break;
            case "diamond":
                ImageID = 301;
                _changeValueEventName = "DiamondChanged";
                _valueShowFormat = Utils.FormatNum;
                break;
            case "piece":
                ImageID = 210;
                // No event name is set, so changes to piece update ValueOnShow without notifying
                // anyone.
                break;
            case "miniShield":
                ImageID = 211;
                _changeValueEventName = "MiniShieldChanged";
                break;
            case "broken":
                ImageID = 212;
                _changeValueEventName = "BrokenChanged";
                break;
            case "snowBall":
                ImageID = 213;
                _changeValueEventName = "ShotBirdChanged";
                break;
            case "magicBottle":
                ImageID = 214;
                _changeValueEventName = "MagicStickChanged";
                break;
            case "mercy":
                ImageID = 217;
                _changeValueEventName = "FunProp_MercyChanged";
                break;
            case "police":
                ImageID = 216;
                _changeValueEventName = "FunProp_PoliceChanged";
                break;
            case "umbrella":
                ImageID = 215;
                _changeValueEventName = "FunProp_ProtectChanged";
                break;
            case "powPic":
                ImageID = 210;
                _changeValueEventName = "PowPicChanged";
                break;
            case "pet1":
            case "pet2":
            case "pet3":
            case "pet4":
            case "pet5":
            case "pet6":
            case "pet7":
                // The seven pet keys share one event and leave ImageID unchanged.
                _changeValueEventName = "PetPatchChanged";
                break;
            default:
                ImageID = 0;
                break;
        }
    }
    private delegate string ValueShowFormatDelegate(long value);
}
