/*
 * Moves a shell by physics. While force is nonzero, FixedUpdate pushes the rigidbody and moves a
 * separately created follower to the shell, optionally turning it along velocity scaled by
 * lookAtFactor. Reaching the sea plane plays a splash and deactivates the shell. Touching an
 * Island or Pet trigger reports a defended shell to AttackActionMgr. Reset zeroes the motion state
 * for reuse. pushBackleForce slows the shell, applies a strong force for 0.13 seconds, then
 * switches to a steady downward force.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 自己或对手的炮弹
/// </summary>
public class Shell : MonoBehaviour
{
    /// <summary>
    /// A zero force stops FixedUpdate from doing anything, including the sea check, so it acts as
    /// the on switch.
    /// </summary>
    public Vector3 force;

    private BoxCollider mCollider;
    private Rigidbody mRigidbody;
    private Autorotation mAutorotation;
    private Vector3 mLookAtFactor = Vector3.zero;
    /// <summary>
    /// The follower is not a child of the shell; it is created on first use and destroyed with the
    /// shell.
    /// </summary>
    private Transform mFollower;
    private Transform _selfTransform;

    private GameObject mSplash;

    void Awake()
    {
        _selfTransform = transform;
        mCollider = gameObject.GetComponent<BoxCollider>();
        mRigidbody = GetComponent<Rigidbody>();
        mAutorotation = GetComponent<Autorotation>();
    }

    void OnDestroy()
    {
        if (mFollower != null)
        {
            Destroy(mFollower.gameObject);
        }
    }

    // 当炮弹进入保护罩后
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Island") || other.CompareTag("Pet"))
        {           
            // The shell is not stopped or deactivated here; only the notification is made.
            MonoSingleton<AttackActionMgr>.Instance.OnShellDefended();
            return;
        }
    }

    void FixedUpdate()
    {
        if (force != Vector3.zero)
        {
            // Applied every physics step, so it acts as a continuous force rather than one push.
            mRigidbody.AddForce(force);
            follower.position = _selfTransform.position;
            if (mLookAtFactor != Vector3.zero)
                follower.LookAt(_selfTransform.position + Vector3.Scale(mRigidbody.velocity, mLookAtFactor));

            if (_selfTransform.position.y <= Global.seaPlaneY)
            {
                PlaySplash();
                // Deactivation stops further FixedUpdate calls, while the follower and splash
                // objects stay as they are.
                gameObject.SetActive(false);
            }
        }
    }    

    void PlaySplash()
    {
        AudioPlayer.Play("WaterSplash.mp3");
        splash.SetActive(true);
        // The splash sits under the shell's x and z, but at sea height.
        splash.transform.position = new Vector3(transform.position.x, Global.seaPlaneY, transform.position.z);
    }

    public void Reset()
    {
        // Position and active state are left unchanged; only motion, collider and look-at state
        // are cleared.
        mLookAtFactor = Vector3.zero;
        colliderEnabled = false;
        velocity = Vector3.zero;
        eulerAnglesVelocity = Vector3.zero;
        force = Vector3.zero;
    }

    public Vector3 lookAtFactor
    {
        set
        {
            // A changed factor reorients the follower at once instead of waiting for the next
            // physics step.
            if (mLookAtFactor == value)
                return;
            mLookAtFactor = value;
            follower.LookAt(transform.position + Vector3.Scale(mRigidbody.velocity, mLookAtFactor));
        }
    }

    public Transform follower
    {
        get
        {
            if (mFollower == null)
            {
                GameObject gameObject = new GameObject("ShellFollower");
                mFollower = gameObject.transform;
            }

            return mFollower;
        }
    }

    public Vector3 velocity
    {
        get { return mRigidbody.velocity; }
        set { mRigidbody.velocity = value; }
    }

    // 攻击时弹落点击 即反击回去
    public Vector3 pushBackleForce
    {
        set
        {
            // For example, a velocity of (10,0,0) becomes (2,0,0), and a value of (0,1,0) gives a
            // force of (0,15,0) until the timer replaces it.
            velocity *= 0.2f;
            force = value * 15;
            StartCoroutine(PushBackTimer());
        }
    }

    IEnumerator PushBackTimer()
    {
        yield return new WaitForSeconds(0.13f);
        // The downward force keeps FixedUpdate running, so the shell keeps falling until the sea
        // check catches it.
        force = Vector3.down * 9.81f;
    }

    /// <summary>
    /// 欧拉角的变化值
    /// </summary>
    public Vector3 eulerAnglesVelocity
    {
        get
        {
            return mAutorotation.eulerAnglesVelocity;
        }
        set
        {
            mAutorotation.eulerAnglesVelocity = value;
        }
    }

    public bool colliderEnabled
    {
        get { return mCollider.enabled; }
        set { mCollider.enabled = value; }
    }

    public GameObject splash
    {
        get
        {
            if (mSplash == null)
            {
                // Each shell makes its own splash once, parented under the shared container
                // without keeping world position, and inactive until PlaySplash.
                mSplash = (GameObject)Instantiate(Global.assets.Splash);
                mSplash.transform.SetParent(Global.assets.container, false);
                mSplash.SetActive(false);
            }
            return mSplash;
        }
    }
}
