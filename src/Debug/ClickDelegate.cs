/*
 * On click, packs the type, this object's name, the object itself and param into a Hashtable and
 * sends it as the clickDelegate message to this object and its ancestors.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


using XLua;

public class ClickDelegate : MonoBehaviour {
    public string type;
    public string param;

    public ClickDelegate()
    {
        param = string.Empty;
    }

    public void click(){
		Hashtable args = new Hashtable();
		args ["type"] = type;
		args ["targetName"] = this.gameObject.name;
		args ["target"] = this.gameObject;
        args ["param"] = param;
		this.SendMessageUpwards( "clickDelegate", args );
	}
}
