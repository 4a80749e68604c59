/*
 * Moves a Canvas's plane distance to a far value while the camera status is ToAttack or ToSteal,
 * and moves it back to the near value when the status returns to Play. It listens for
 * "CameraStatus" only while enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AdjustPlaneDistance : MonoBehaviour
{
    /// <summary>
    /// -1 means "not captured yet"; the first SetWorldCanvasDistance call records the canvas's own
    /// distance here.
    /// </summary>
    private float nearPlane = -1f;
    private float farPlane = 3.8f;

    private Canvas canvas;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    private void OnEnable()
    {
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
    }

    private void OnCameraChanged(object args)
    {
        if (Global.Camera.Status == CameraStatus.ToAttack ||
            Global.Camera.Status == CameraStatus.ToSteal)
        {
            SetWorldCanvasDistance(true);
        }
        else if (Global.Camera.Status == CameraStatus.Play)
        {
            // This restores the value only if the canvas is still at farPlane. The exact float
            // compare works because that value was assigned straight from farPlane.
            if (canvas.planeDistance == farPlane)
            {
                SetWorldCanvasDistance(false);
            }
        }
    }

    public void SetWorldCanvasDistance(bool far)
    {
        if (nearPlane < 0)
        {
            nearPlane = canvas.planeDistance;
        }

        canvas.planeDistance = !far ? nearPlane : farPlane;
    }
}
