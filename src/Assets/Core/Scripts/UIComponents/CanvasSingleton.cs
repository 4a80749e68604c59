/*
 * Lazily instantiates the global canvas prefab once, keeps it across scene loads and returns its
 * RectTransform, or logs an error and returns null when the prefab is not set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CanvasSingleton : MonoBehaviour
{
	private static RectTransform canvas;
	[XLua.Hotfix]
	public static RectTransform GetCanvas()
	{
		// Unity's null check is also true after the canvas object is destroyed, which makes a new
		// instance.
		if(canvas == null)
		{
			if(null == Global.assets.globalCanvasPrefab)
			{
				Debug.LogError("Global.assets.globalCanvasPrefab is NULL!");
				return null;
			}
			canvas = Instantiate(Global.assets.globalCanvasPrefab).GetComponent<RectTransform>();
			DontDestroyOnLoad(canvas.gameObject);
		}
		return canvas;
	}
}
