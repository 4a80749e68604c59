/*
 * Creates a FriendsList from a shared prefab the first time it is needed and forwards data and
 * search padding to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendsListWrapper : MonoBehaviour
{
    public GameObject itemPrefab;
    private List<IFriendData> _dataList;
    private bool _showInvite = false;
    private FriendsList _friendsList;
    /// <summary>
    /// The invite setting is read only when the list is first created, so later SetData calls with
    /// another showInvite value do not change an existing list.
    /// </summary>
    private FriendsList FriendsList
    {
        get
        {
            if (this._friendsList == null)
            {
                var inst = GameObject.Instantiate(Global.assets.friendsListPrefab);
                inst.transform.SetParent(this.transform, false);
                this._friendsList = inst.GetComponent<FriendsList>();
                this._friendsList.Initialize(this.itemPrefab, _showInvite);
            }
            return this._friendsList;
        }
    }

    public void SetData<T>(List<T> dataList, bool showInvite = false) where T : IFriendData
    {
        this._showInvite = showInvite;
        this.FriendsList.SetData(dataList);
    }

    /// <summary>
    /// If this runs before SetData, it creates the list with the invite row off.
    /// </summary>
    public void SetSerachHorizontalPadding(int leftPading = 0, int rightPading = 0)
    {
        this.FriendsList.SetSerachHorizontalPadding(leftPading, rightPading);
    }
}
