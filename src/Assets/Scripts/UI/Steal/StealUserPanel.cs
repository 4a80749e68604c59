/*
 * Holds a StealUser array, three slots by default, plus the selected one.
 */
using UnityEngine;

public class StealUserPanel : MonoBehaviour
{
    public StealUser[] users = new StealUser[3];
    public StealUser selectedUser;
}
