/*
 * Bobs an object up and down along local Y, rocks it around local Z, or both, as chosen by
 * needPosition and needRotate. Each frame, the value moves by a fixed step and reverses direction
 * once it passes a bound. The step is not scaled by frame time, so the speed depends on the frame
 * rate.
 */
using UnityEngine;

public class ShellFloat : MonoBehaviour
{
    public bool needPosition = false;
    public bool needRotate = false;

    //位置上下
    [SerializeField]
    private float minLevel;//最低高度
    [SerializeField]
    private float maxLevel;//最高高度
    [SerializeField]
    private float LevelRate;//位置变化速率
    /// <summary>
    /// Starts at the Awake position; only its y changes afterwards.
    /// </summary>
    private Vector3 curLevel;//当前位置
    //角度左右
    [SerializeField]
    private float minRotation;//最小角度
    [SerializeField]
    private float maxRotation;//最大角度
    [SerializeField]
    private float RotationRate;//角度变化速率
    private float mCurRotation;
    public float curRotationZ
    {
        get { return mCurRotation; }
        set
        {
            // Only the z angle is written, and the x and y angles are kept; the stored value is
            // not wrapped to 0 to 360.
            if (mCurRotation == value) return;
            mCurRotation = value;
            rotateAngle = transform.localEulerAngles;
            rotateAngle.z = mCurRotation;
            transform.localEulerAngles = rotateAngle;
        }
    }

    private bool isUp = true;
    private bool isLeft = true;
    private Vector3 rotateAngle;

    void Awake()
    {
        curLevel = transform.localPosition;
        // mCurRotation is 0 here, so the rocking always starts from z = 0.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, mCurRotation);
    }

    void Update()
    {
        if (needPosition)
        {
            // Direction flips only after the bound is exceeded, so the object overshoots by up to
            // one step. For example, with a max of 1 and a rate of 0.3, a value of 0.9 rises to
            // 1.2 and only then turns down.
            if (curLevel.y > maxLevel && isUp)
            {
                isUp = false;
            }
            if (curLevel.y < minLevel && !isUp)
            {
                isUp = true;
            }
            if (isUp)
            {
                curLevel = curLevel + LevelRate * Vector3.up;
                transform.localPosition = curLevel;
            }
            else
            {
                curLevel = curLevel - LevelRate * Vector3.up;
                transform.localPosition = curLevel;
            }
        }
        if(needRotate)
        {
            // Same overshoot rule as the height, applied to the angle in degrees per frame.
            if (curRotationZ > maxRotation && isLeft)
            {
                isLeft = false;
            }
            if (curRotationZ < minRotation && !isLeft)
            {
                isLeft = true;
            }
            if (isLeft)
            {
                curRotationZ = curRotationZ + RotationRate;
            }
            else
            {
                curRotationZ = curRotationZ - RotationRate;
            }
        }
    }
}
