using UnityEngine;
using UnityEngine.UI;
using Framework.Hotfix;

public class UIUnionDinnerMaterailItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
