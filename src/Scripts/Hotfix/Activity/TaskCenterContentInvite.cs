using UnityEngine;

public class TaskCenterContentInvite : MonoBehaviour
{
}
