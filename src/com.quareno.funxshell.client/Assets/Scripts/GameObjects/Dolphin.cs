using UnityEngine;
/// <summary>
/// A pooled dolphin that swims straight at a fixed speed from where Swim places it and retriggers
/// its jump every triggerGap seconds. It returns itself to the pool once its travel time is used
/// up. Init must run before Swim so the pool and splash exist.
/// </summary>
public class Dolphin : MonoBehaviour {
    const string JUMP = "jump";
    Transform _trans;
    Animator _anim;
    [SerializeField] float triggerGap = 3f, speed = 7f;
    float _triggerTimer, _recycleTimer;
    ObjectPool _pool;
    GameObject _splash;
    void Awake() {
        _trans = transform;
        _anim = GetComponent<Animator>();
        _triggerTimer = triggerGap;
    }
    public void Init(ObjectPool pool) {
        _pool = pool;
        if(_splash == null) {
            _splash = Instantiate(Global.assets.Splash);
            _splash.transform.SetParent(_trans.parent);
            _splash.SetActive(false);
        }
    }
    public void Swim(Vector3 start, Vector3 end) {
        _trans.position = start;
        _trans.LookAt(end);
        // Travel time to the end point; for example, 35 units at speed 7 gives 5 s.
        _recycleTimer = Vector3.Distance(start, end) / speed;
        gameObject.SetActive(true);
        _anim.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID(JUMP));
    }
    void Update() {
        _recycleTimer -= Time.deltaTime;
        _trans.position += _trans.forward * Time.deltaTime * speed;
        _triggerTimer -= Time.deltaTime;
        if(_triggerTimer > 0) return;
        // Recycling is checked only when the jump timer runs out, so with a 3 s gap a 5 s swim is
        // recycled at about 6 s.
        if(_recycleTimer <= 0) {
            _pool.Recycle(gameObject);
            _splash.SetActive(false);
            return;
        }
        _triggerTimer = triggerGap;
        _anim.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID(JUMP));
    }
    public void Splash() {
        _splash.SetActive(false);
        _splash.transform.position = new Vector3(_trans.position.x, Global.seaPlaneY, _trans.position.z);
        _splash.SetActive(true);
    }
}
