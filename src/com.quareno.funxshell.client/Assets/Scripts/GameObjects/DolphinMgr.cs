/*
 * Spawns groups of pooled dolphins along set routes on the sea plane. The static Init coroutine
 * loads the manager and dolphin prefabs once, parents the manager under the main scene and builds
 * a pool of three dolphins. Update then counts down restGap while canShowDolphin holds and starts
 * CreateDolphin, which sends dolphins along a random route in a random direction.
 */
using System.Collections;
using UnityEngine;
public class DolphinMgr : MonoBehaviour {
    [System.Serializable]
    class DolphinPos {
        /// <summary>
        /// Route ends are stored as x,z pairs and lifted to the sea plane height when read.
        /// </summary>
        [SerializeField] Vector2 startPos, endPos;
        public Vector3 start {
            get {
                return new Vector3(startPos.x, Global.seaPlaneY, startPos.y);
            }
        }
        public Vector3 end {
            get {
                return new Vector3(endPos.x, Global.seaPlaneY, endPos.y);
            }
        }
    }
    [SerializeField] DolphinPos[] position = new DolphinPos[0];
    [SerializeField] float restGap = 10f, distanceGap = 1;
    float timer;

    static DolphinMgr _mgr;
    ObjectPool _pool;

    static GameAssetRequest _requestMgr, _requestDolphin;
    public static IEnumerator Init() {
        if(_mgr != null) yield break;
        _requestMgr = GameAssets.LoadAsync<GameObject>("Common/Dolphin/DolphinMgr");
        _requestDolphin = GameAssets.LoadAsync<GameObject>("Common/Dolphin/Dolphin");
        yield return _requestMgr;
        _mgr = Instantiate(_requestMgr.asset as GameObject).GetComponent<DolphinMgr>();
        _mgr.name = "DolphinMgr";
        _mgr.transform.SetParent(Global.mainScene);
        yield return _requestDolphin;
        _mgr._pool = new ObjectPool(_requestDolphin.asset as GameObject, 3, false);
    }
    Transform _transform;

    void Awake() {
        timer = restGap;
        _transform = transform;
    }
    static public bool canShowDolphin {
        get {
            // Dolphins appear only in the listed camera states, and never while the pet UI is open
            // or a dungeon scene manager exists.
            if(Global.Camera.Status != CameraStatus.Island && 
                Global.Camera.Status != CameraStatus.Play && 
                Global.Camera.Status != CameraStatus.ToIsland && 
                Global.Camera.Status != CameraStatus.ToPlay && 
                Global.Camera.Status != CameraStatus.ToSavingPot) {
                return false;
            }
            if(CSharpSingleton<UIPetMgr>.Instance.Active || MonoSingleton<DungeonSceneManager>.Instance != null) return false;
            return true;
        }
    }
    void Update() {
        if(!canShowDolphin) return;
        timer -= Time.deltaTime;
        // The timer pauses while dolphins cannot be shown. It is reset before the empty-route
        // check, so with no routes the manager simply waits another restGap.
        if(timer > 0) return;
        timer = restGap;
        if(position.Length <= 0) return;
        StartCoroutine(CreateDolphin());
    }
    IEnumerator CreateDolphin() {
        int index = Random.Range(0, position.Length);
        var wait = Yielders.GetWaitForSeconds(0.3f);
        Vector3 start, end;
        if(Random.value > 0.5f) {
            start = position[index].start;
            end = position[index].end;
        } else {
            start = position[index].end;
            end = position[index].start;
        }
        // Random.Range with ints excludes the upper bound, so 1 to 3 dolphins are sent, 0.3 s
        // apart.
        for(int i = 0, count = Random.Range(1, 4); i < count; i++) {
            Vector3 randomOffset = Random.onUnitSphere * distanceGap;
            // Zeroing y keeps the offset horizontal and no longer than distanceGap, spreading the
            // group beside the route.
            randomOffset.y = 0;
            Dolphin d = _pool.Retrive().GetComponent<Dolphin>();
            d.transform.SetParent(_transform);
            d.Init(_pool);
            d.Swim(start + randomOffset, end + randomOffset);
            yield return wait;
        }
    }

    public void OnDrawGizmos() {
        Gizmos.color = Color.red;
        for(int i = 0, length = position.Length; i < length; i++) {
            Gizmos.DrawSphere(position[i].start, 1);
            Gizmos.DrawSphere(position[i].end, 1);
        }
    }

    void OnDestroy() {
        StopAllCoroutines();
        if(_requestMgr != null) _requestMgr.Unload();
        if(_requestDolphin != null) _requestDolphin.Unload();
    }
}
