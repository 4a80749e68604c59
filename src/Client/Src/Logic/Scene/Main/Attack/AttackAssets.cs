/*
 * Exposes Inspector-assigned GameObjects for the attack cannon, its shells and the island loading
 * indicator.
 */
using zFrame.UI;
using UnityEngine;

public class AttackAssets : MonoBehaviour
{
    public GameObject attackCannon;
    public GameObject attackShell;
    public GameObject attackElecShell;

    public GameObject islandLoading; 
}
