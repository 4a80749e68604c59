/*
 * Holds one exchange row's icons, reward animation and multiplier label, and reports clicks to its
 * owner with the row index.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

public class AngryBirdExchangeItem : MonoBehaviour
{
    public Image[] icons;
    public Button exchangeBtn;
    public Text _multiText;
    public SkeletonGraphic canReward;
    public UnityAction<int> onClick;
    int _index;
    public int index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
        }
    }

    /// <summary>
    /// The exchange panel assigns onClick and index when it creates the item; with no handler set,
    /// a click does nothing.
    /// </summary>
    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(index);
        }
    }

    public void SetCanReward(bool value)
    {
        if (!value)
        {
            canReward.ChangeAnimation("box1", true, 1f);
        }
        else
        {
            canReward.ChangeAnimation("box2", value, 1f);
        }
    }

    public void SetMulti(int multiNum, bool show = false)
    {
        this._multiText.gameObject.SetActive(show);
        // The text is refreshed even while the label is hidden; e.g. 3 gives X3.
        this._multiText.text = string.Format("X{0}", multiNum);
    }
}
