/*
 * Holds a tip item's message label and writes text into it only when the label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonScrollingTipsItem : UIScrollingTips {
    [SerializeField]
    private Text _textMessage;

    public void SetMessageText(string message) {
        if (_textMessage) {
            _textMessage.text = message;
        }
    }
}
