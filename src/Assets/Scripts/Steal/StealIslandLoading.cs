/*
 * Holds three IslandLoading references set from the Inspector.
 */
using UnityEngine;

public class StealIslandLoading : MonoBehaviour
{
	public IslandLoading[] loadings = new IslandLoading[3];
}
