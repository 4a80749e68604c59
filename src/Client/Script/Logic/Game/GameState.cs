using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class GameState
{
    ulong _stateChannels = 0x00;
    private String _tag;
    private bool _defaultValue;

    System.Action<bool> _onValueChanged;
    public System.Action<bool> OnValueChanged
    {
#if HOTFIX_ENABLE
    [HotFix]
#endif
        get { return _onValueChanged; }
#if HOTFIX_ENABLE
    [HotFix]
#endif
        set { _onValueChanged = value; }
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public GameState(bool defaultValue, string tag)
    {
        this._defaultValue = defaultValue;
        this._stateChannels = defaultValue ? 0xffffffffffffffff : 0x0000000000000000;
        _tag = tag;
        GameStateDisplayer.DisplayState(this, tag);
    }

    public bool Value
    {
#if HOTFIX_ENABLE
		[HotFix]
#endif
        get
        {
            return !_defaultValue ? (_stateChannels != 0x00) : _stateChannels == 0xffffffffffffffff;
        }
    }

    public bool DefaultValue
    {
#if HOTFIX_ENABLE
		[HotFix]
#endif
        get
        {
            return _defaultValue;
        }
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public void SetValue(bool value, GameStateChannel channel)
    {
        ulong mask = 0x01ul << (int)channel;
        bool oldValue = Value;
        ulong oldChannels = _stateChannels;
        if (value)
            _stateChannels |= mask;
        else
            _stateChannels &= ~mask;
        if (OnValueChanged != null && oldValue != Value)
        {
            OnValueChanged(Value);
        }

        if (Debug.enabled && _stateChannels != oldChannels && IsNeedLog(_tag))
        {
            Debug.Log(string.Format("[GameState][{0}] SetValue({1}, {2});Value:{3}", _tag, value, channel, Value));
        }
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public string GetChangedChannels()
    {
        List<string> names = new List<string>();
        GameStateChannel[] enumValues = (GameStateChannel[])Enum.GetValues(typeof(GameStateChannel));
        for (int i = 0; i < enumValues.Length; i++)
        {
            ulong mask = 0x01ul << (int)enumValues[i];
            if (_defaultValue)
            {
                if ((_stateChannels & mask) == 0)
                    names.Add(enumValues[i].ToString());
            }
            else
            {
                if ((_stateChannels | (~mask)) == 0xffffffffffffffff)
                    names.Add(enumValues[i].ToString());
            }
        }

        return string.Join(";", names.ToArray());
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public override string ToString()
    {
        return Value.ToString();
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private static bool IsNeedLog(string tag)
    {
        return Debug.enabled && UnityEngine.Application.isMobilePlatform && (("ContentEnabled" == tag) || ("UnderPopupEnabled" == tag) || ("InputEnabled" == tag) || ("LoadingActive" == tag));
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public static implicit operator bool(GameState state)
    {
        return state != null && state.Value;
    }
}
