/*
 * Empty behaviour component with no fields, callbacks or logic of its own.
 */
using UnityEngine;

public class TaskCenterContentCrony : MonoBehaviour
{
}
