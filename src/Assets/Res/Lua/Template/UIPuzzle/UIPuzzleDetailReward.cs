/*
 * Holds inspector-assigned image and text pairs for three reward slots, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPuzzleDetailReward : MonoBehaviour
{
	public Image coinImg;
	public Image spinImg;
	public Image rscImg;
	public Text coinText;
	public Text spinText;
	public Text rscText;
}
