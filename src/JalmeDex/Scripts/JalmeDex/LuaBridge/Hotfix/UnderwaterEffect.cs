/*
 * An empty MonoBehaviour; it carries no state or behaviour.
 */
using UnityEngine;

public class UnderwaterEffect : MonoBehaviour
{
}
