using UnityEngine;

public class UIMyFriendsPrivateList : MonoBehaviour
{
}
