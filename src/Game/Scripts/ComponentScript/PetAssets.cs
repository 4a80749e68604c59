/*
 * Holds an inspector-assigned array of icon sprites and contains no logic.
 */
using UnityEngine;

public class PetAssets : MonoBehaviour
{
	public Sprite[] icon;
}
