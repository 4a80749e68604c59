/*
 * A row widget for one dungeon damage entry. Setting data stores the record and copies its name
 * and damage into the two Text labels through the write-only userName and damageNumber setters.
 * SetColor restyles the row, and isPlayCannonIconAni only fires the show trigger when set to true.
 */
using UnityEngine;
using UnityEngine.UI;
using BELVADEX;

public class UI_DamageItem : MonoBehaviour
{
    [SerializeField]
    private Text damage;
    [SerializeField]
    private Text nick;
    [SerializeField]
    private GameObject line;
    [SerializeField]
    private Animator cannonIcon;

    private DungeonDamageInfo mData;

    public DungeonDamageInfo data
    {
        set
        {
            mData = value;
            userName = mData.name;
            damageNumber = mData.damage;
        }
        get { return mData; }
    }

    public void SetColor(bool showLine = false, bool showBg = false)
    {
        damage.color = new Color32(125, 58, 6, 255);
        nick.color = new Color32(185, 81, 0, 255);
        line.SetActive(showLine);
        // A row with a background is 320 wide and one without is 200 wide, read by the parent
        // layout through LayoutElement.
        transform.GetComponent<LayoutElement>().preferredWidth = showBg ? 320 : 200;
    }

    public int damageNumber
    {
        set
        {
            damage.text = value.ToString();
        }
    }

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
        set
        {
            nick.text = value;
        }
    }

}
