/*
 * Switches a friends header between two titles, showing either TitleFb or TitleSpins and hiding
 * the other.
 */
using UnityEngine;

public class UIFriendsHead : MonoBehaviour
{
    public GameObject TitleFb;
    public GameObject TitleSpins;
    public void ShowFB()
    {
        TitleFb.SetActive(true);
        TitleSpins.SetActive(false);
    }

    public void ShowSpins()
    {
        TitleFb.SetActive(false);
        TitleSpins.SetActive(true);
    }
}
