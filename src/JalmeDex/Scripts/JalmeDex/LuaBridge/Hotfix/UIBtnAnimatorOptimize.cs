/*
 * An empty MonoBehaviour that declares nothing beyond its type.
 */
using UnityEngine;

public class UIBtnAnimatorOptimize : MonoBehaviour
{
}
