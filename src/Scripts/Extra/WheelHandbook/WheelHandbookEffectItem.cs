/*
 * Shows a label with the given text and, after _fly seconds, reports its index through the
 * callback. It then swaps the text for the current content of the wheel item at that index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WheelHandbookEffectItem : MonoBehaviour
{
    [SerializeField]
    Text _txt;

    int _index;
    Action<int> _callBack;

    [SerializeField]
    float _fly = 0.22f;

    public void Show(int index, string content, Action<int> callBack)
    {
        _index = index;
        _txt.text = content;
        _callBack = callBack;
        StartCoroutine(ShowMotion());
    }

    IEnumerator ShowMotion()
    {
        yield return new WaitForSeconds(_fly);
        _callBack(_index);
        _txt.text = Global.wheelData.items[_index].Content;
    }

}
