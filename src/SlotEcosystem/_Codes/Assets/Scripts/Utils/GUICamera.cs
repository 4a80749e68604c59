/*
 * Publishes this object's Camera component as Global.uiCamera on Awake.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
    Camera mCamera;
	void Awake ()
    {
        mCamera = GetComponent<Camera>();
        Global.uiCamera = mCamera;
	}
}
