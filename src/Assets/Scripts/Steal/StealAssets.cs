/*
 * Holds scene references to the steal screen's panels and effects.
 */
using UnityEngine;

public class StealAssets : MonoBehaviour
{
	public GameObject cashKingPanel;

	public GameObject userPanel;

	public GameObject islandLoading;

	public GameObject stealMoney;

	public GameObject notCashKingEffect;
}
