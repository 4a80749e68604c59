/*
 * Drives one digit of a rolling number display from animator events: two Text children show the
 * outgoing and incoming digit, and the parent's sibling index picks which of eight character
 * positions this digit shows. ChangeNumber rolls random digits while spinning, OnStop lands on the
 * real reward digit, and ToZero resets the slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class DestinyChangeNumberAnimatorEvent : MonoBehaviour
{
    private Text _text_1;

    private Text _text_2;

    private int _index;

    private int _num1;

    private int _num2;

    private void Awake()
    {
        this._text_1 = this.transform.Find("1").GetComponent<Text>();
        this._text_2 = this.transform.Find("2").GetComponent<Text>();
        // Must be 0 to 7 for the eight-character padding in OnStop, otherwise Substring throws.
        this._index = this.transform.parent.GetSiblingIndex();
    }

    public void ChangeNumber()
    {
        // Moves the previous incoming digit to the outgoing text, then rolls a new one from 0 to
        // 9, since the int Range excludes the max.
        this._text_1.text = this._num2.ToString();
        this._num2 = UnityEngine.Random.Range(0, 10);
        this._text_2.text = this._num2.ToString();
    }

    public void OnStop()
    {
        long num = MonoSingleton<WheelDestinyMgr>.Instance.GetRewardNum();
        // Example: reward 1234 as AddMoney pads to "00001234", so index 4 shows "1"; as SubMoney,
        // -1234 pads to "!!!-1234", so index 3 shows "-".
        if (MonoSingleton<WheelDestinyMgr>.Instance.GetDestinyType() == WheelDestinyType.SubMoney)
        {
            num = -num;
            this._text_2.text = num.ToString().PadLeft(8, '!').Substring(this._index, 1);
        }
        else
        {
            this._text_2.text = num.ToString().PadLeft(8, '0').Substring(this._index, 1);
        }
    }

    public void ToZero()
    {
        this._text_1.text = this._text_2.text;
        this._text_2.text = "0";
    }
}
