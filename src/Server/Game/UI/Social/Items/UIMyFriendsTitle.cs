/*
 * An empty MonoBehaviour that holds no fields, state or behaviour.
 */
using UnityEngine;

public class UIMyFriendsTitle : MonoBehaviour
{
}
