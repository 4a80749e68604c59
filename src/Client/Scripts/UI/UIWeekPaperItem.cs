/*
 * Shows one battle row: the list first sets Nick and HeadUrl, then ViewUpdate writes them and
 * three strings into its fields.
 */
using pb;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyBattleItem : MonoBehaviour
{
    [SerializeField]
    Text _corner;
    [SerializeField]
    Text _nick;
    [SerializeField]
    Text _str1;
    [SerializeField]
    Text _str2;
    [SerializeField]
    HeadImage _head;

    [HideInInspector]
    public string Nick;
    [HideInInspector]
    public string HeadUrl;

    public void ViewUpdate(string corner, string str1, string str2)
    {
        _head.SetHead(HeadUrl);
        // The nick is shortened through Utils.ShortenNick with a limit of 5.
        _nick.text = Utils.ShortenNick(Nick, 5);
        _corner.text = corner;
        _str1.text = str1;
        _str2.text = str2;
    }
}
