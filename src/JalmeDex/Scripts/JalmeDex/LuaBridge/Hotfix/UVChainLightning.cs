/*
 * An empty MonoBehaviour with no serialized fields or callbacks.
 */
using UnityEngine;

public class UVChainLightning : MonoBehaviour
{
}
