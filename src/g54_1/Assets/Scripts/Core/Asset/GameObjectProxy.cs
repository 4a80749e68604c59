/*
 * Creates a prefab instance lazily and remembers the active state, parent, position and rotation
 * that callers set before it exists, then applies them once the asynchronous load completes. Load
 * starts LoadAsync through CoroutineProxy, which asks GameAssets.LoadAsync for the asset and
 * stores the request, so another Load while one is pending does nothing. Destroy removes the
 * instance and unloads the request; a coroutine still waiting then finds its request replaced or
 * cleared and stops without instantiating.
 */
using System.Collections;
using UnityEngine;


public class GameObjectProxy {
    public GameObjectProxy(string path) {
        this.path = path;
    }

    /// <summary>
    /// Sentinel for "not set": a stored position or rotation equal to this vector is never applied
    /// to the instance.
    /// </summary>
    private static Vector3 Unassigned = new Vector3(-10000, -10000, -10000);

    private Vector3 mPosition = Unassigned;
    private Vector3 mEulerAngles = Unassigned;

    private GameAssetRequest request;

    private Transform mParent;
    private bool mWorldPositionStays;

    private GameObject mGameObject;
    private string path;
    private bool active;

    public void Load() {
        if (mGameObject == null && request == null) {
            CoroutineProxy.Start(LoadAsync());
        }
    }

    /// <summary>
    /// Yields one frame at a time until the instance exists, starting the load first if none is
    /// running.
    /// </summary>
    public IEnumerator WaitforForLoad() {
        Load();
        while (gameObject == null) {
            yield return 0;
        }
    }

    IEnumerator LoadAsync() {
        GameAssetRequest req = GameAssets.LoadAsync<GameObject>(path);
        request = req;
        yield return req;
        // The field no longer holds this request when Destroy cleared it or a newer load replaced
        // it, so this result is dropped.
        if (request != req) {
            yield break;
        }
        if (req.asset == null) {
            Debug.LogError("Load assets failed. Path:" + path);
            yield break;
        }
        
        mGameObject = UnityEngine.Object.Instantiate(req.asset as GameObject);
        // The requested active state is applied before parenting and placement, so it holds even
        // if SetActive was called during the load.
        mGameObject.SetActive(active);
        if (mParent != null) {
            mGameObject.transform.SetParent(mParent, mWorldPositionStays);
        }
        if (mPosition != Unassigned) {
            mGameObject.transform.position = mPosition;
        }
        if (mEulerAngles != Unassigned) {
            mGameObject.transform.eulerAngles = mEulerAngles;
        }
    }

    public void SetActive(bool value) {
        active = value;
        if (mGameObject != null) {
            mGameObject.SetActive(value);
        }
        else if (request == null && active) {
            Load();
        }
    }

    public void SetParent(Transform parent) {
        SetParent(parent, true);
    }

    public void SetParent(Transform parent, bool worldPositionStays) {
        if (gameObject != null) {
            gameObject.transform.SetParent(parent, worldPositionStays);
        }
        else {
            mParent = parent;
            mWorldPositionStays = worldPositionStays;
            // When world position is not kept, the stored position and angles are passed through
            // the parent's TransformPoint and TransformVector before being saved.
            if (!worldPositionStays) {
                if (mPosition != Unassigned) {
                    mPosition = mParent.TransformPoint(mPosition);
                }
                if (mEulerAngles != Unassigned) {
                    mEulerAngles = mParent.TransformVector(mEulerAngles);
                }
            }
        }
    }

    /// <summary>
    /// Only the instance, request and parent are reset; active, position and rotation stay stored,
    /// so a later Load applies them again.
    /// </summary>
    public void Destroy() {
        if (mGameObject != null) {
            UnityEngine.Object.Destroy(mGameObject);
        }
        if (request != null) {
            request.Unload();
        }
        request = null;
        mGameObject = null;
        mParent = null;
    }
    
    public GameObject gameObject {
        get { return mGameObject; }
    }

    public Vector3 position {
        set {
            mPosition = value;
            if (gameObject != null) {
                gameObject.transform.position = mPosition;
            }
        }
    }

    public Vector3 eulerAngles {
        set {
            mEulerAngles = value;
            if (gameObject != null) {
                gameObject.transform.eulerAngles = mEulerAngles;
            }
        }
    }

    public bool activeSelf {
        // Before the instance exists this reports the requested state rather than a real one.
        get { return mGameObject == null ? active : mGameObject.activeSelf; }
    }
}
