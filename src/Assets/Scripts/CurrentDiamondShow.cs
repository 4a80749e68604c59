/*
 * Keeps the child Text named "diamond" showing the user's diamond count: it is filled in Awake,
 * refreshed on every "DiamondChanged" event and unsubscribed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;


public class CurrentDiamondShow : MonoBehaviour
{
    public Text diamond;

	// Use this for initialization
	void Awake ()
    {
        diamond = transform.Find("diamond").gameObject.GetComponent<Text>();
        diamond.text = Global.userData.Diamond.ValueText;
        EventCenter.AddListener("DiamondChanged", OnDiamondChange);
	}
	
    void OnDiamondChange(object obj)
    {
        diamond.text = Global.userData.Diamond.ValueText;
    }
	void OnDestroy()
    {
        EventCenter.RemoveListener("DiamondChanged", OnDiamondChange);
    }
}
