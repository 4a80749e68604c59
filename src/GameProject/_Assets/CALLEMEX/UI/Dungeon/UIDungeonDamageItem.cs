/*
 * Shows one damage-list row. Assigning data pushes the shortened name and the damage into the
 * texts through write-only properties. SetParms and SetCol restyle the row's layout size, font
 * size and colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonDamageItem : MonoBehaviour
{
    [SerializeField] Text damage;
    [SerializeField] Text nick;
    [SerializeField] GameObject line;
    [SerializeField] GameObject bg;
    [SerializeField] Animator cannonIcon;
    [SerializeField] GameObject nickEffect;

    DungeonDamageInfo mData;
    /// <summary>
    /// The name passes through ShortenNick twice, first with 5 here and then with 3 in userName.
    /// </summary>
    public DungeonDamageInfo data
    {
        set 
        { 
            mData = value; 
            userName = Utils.ShortenNick(mData.name, 5);
            damageNumber = mData.damage;
        }

        get { return mData; }
    }

    public void SetParms(bool showLine, bool showBg, Vector2 preferredSize, int fontSize = 20)
    {
        line.SetActive(showLine);
        bg.SetActive(showBg);
        transform.GetComponent<LayoutElement>().preferredWidth = preferredSize.x;
        transform.GetComponent<LayoutElement>().preferredHeight = preferredSize.y;
        nick.fontSize = fontSize;
        damage.fontSize = fontSize;
    }

    public void SetCol(Color32 fontCol)
    {
        nick.color = fontCol;
        damage.color = fontCol;
    }

    public int damageNumber
    {
        set { damage.text = value.ToString(); }
    }

    /// <summary>
    /// Only true fires the "show" trigger; false does nothing.
    /// </summary>
    public bool isPlayCannonIconAni
    {
        set
        {
            if (value)
            {
                cannonIcon.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("show"));
            }
        }
    }

    public string userName
    {
        set { nick.text = Utils.ShortenNick(value, 3); }
    }

    public void PlayExtraRewardEffect()
    {
        // Copies the current nick text into the effect's Text, even if that Text is inactive,
        // before activating the effect.
        nickEffect.GetComponentInChildren<Text>(true).text = nick.text;
        nickEffect.SetActive(true);

    }
}
