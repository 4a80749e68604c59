/*
 * Spins the object around its local Y axis by currentSpeed degrees every frame, and briefly
 * changes that speed when the camera switches view. On a "CameraStatus" event, the new status and
 * Global.Camera.PreviousStatus choose a frame range and an average speed. RotateClound then tweens
 * the speed toward a target over half that time and back to the base speed over the other half.
 * The listener is attached only while the component is enabled.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;


public class BackgroundRotate : MonoBehaviour
{
    public float speed;
    private float currentSpeed;
    private Tween tween;

    private void Start()
    {
        currentSpeed = speed;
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
        // args arrives as a boxed int; status pairs not listed below leave the speed unchanged.
        var flag = (CameraStatus) (int) args;
        switch (flag)
        {
            case CameraStatus.ToIsland:
                if (Global.Camera.PreviousStatus == CameraStatus.Play)
                {
                    RotateClound(0, 30, -0.3f, 0);
                }
                break;
            case CameraStatus.ToPlay:
                if (Global.Camera.PreviousStatus == CameraStatus.Island)
                    RotateClound(0, 40, 0.3f, 0);
                else if (Global.Camera.PreviousStatus == CameraStatus.Steal)
                    RotateClound(0, 59, -1.5f, 0);
                else if (Global.Camera.PreviousStatus == CameraStatus.Attack)
                    RotateClound(97, 143, 1.8f, 0);
                else if (Global.Camera.PreviousStatus == CameraStatus.Friend)
                {
                    RotateClound(0, 30, -0.3f, 0);
                }
                break;
            case CameraStatus.ToAttack:
                if (Global.Camera.PreviousStatus == CameraStatus.Play)
                    RotateClound(0, 45, -1.8f, 0);
                break;
            case CameraStatus.ToSteal:
                if (Global.Camera.PreviousStatus == CameraStatus.Play)
                    RotateClound(95, 165, -1, 95);
                break;
            case CameraStatus.ToFriend:
                if (Global.Camera.PreviousStatus == CameraStatus.Play)
                    RotateClound(0, 50, 1.5f, 0);
                break;
        }
    }

    /// <summary>
    /// Frames are counted at 30 per second. Example: (0, 40, 0.3f, 0) gives a duration of about
    /// 1.33 s and a target of speed + 0.4, reached after about 0.67 s, then eased back to speed
    /// over another 0.67 s. A negative averageSpeed dips below the base speed.
    /// </summary>
    void RotateClound(int startFrame, int endFrame, float averageSpeed, float delayFrame)
    {
        var duration = (endFrame - startFrame) / 30.0f;
        var delay = delayFrame / 30.0f;

        if (tween != null)
            tween.Kill(false);

        tween = DOTween.To(SetSpeed, currentSpeed, duration * averageSpeed + speed, duration / 2)
            .SetEase(Ease.OutSine)
            .SetDelay(delay)
            .OnComplete(()=>
        {
            // Starts from whatever currentSpeed is at completion time.
            DOTween.To(SetSpeed, currentSpeed, speed, duration / 2).SetEase(Ease.InSine);
        }); 
    }
    

    void Update()
    {
        var eulerAngles = this.transform.localEulerAngles;
        // Speed is in degrees per frame, not per second.
        this.transform.localEulerAngles = new Vector3(eulerAngles.x, eulerAngles.y + currentSpeed, eulerAngles.z);
    }

    void SetSpeed(float value)
    {
        currentSpeed = value;
    }
}
