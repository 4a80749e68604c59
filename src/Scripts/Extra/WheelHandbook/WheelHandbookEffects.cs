/*
 * Plays the full-screen effect when a "WheelChangeItem" event arrives, using sprites taken from
 * the event's Hashtable. ChangeItem chooses one of two paths from the changed index and the wheel
 * mode. It either just plays the camera and closes, or turns the wheel to the changed item, flies
 * one item per changed index and fades out. The object deactivates itself in Awake but keeps its
 * listener until destroyed, so later events switch it back on.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WheelHandbookEffects : MonoBehaviour
{
    [SerializeField]
    WheelDynamicTexts _dynamicTexts;

    [SerializeField]
    Transform _container;

    [SerializeField]
    Transform _cameraTrans;

    [SerializeField]
    GameObject _effectItem;

    [SerializeField]
    GameObject _split;

    [SerializeField]
    GameObject _stars;

    [SerializeField]
    Image _bg;

    [SerializeField]
    Image _role;

    [SerializeField]
    Image _roleEffect;

    [SerializeField]
    float _wait4ShowItems = 1.5f;

    [SerializeField]
    float _showGapTotal = 0.2f; // 动态效果展示总周期

    [SerializeField]
    float _destroyTime = 3f; // 动态效果结束销毁时间

    [SerializeField]
    float _fadeOut = 0.3f;
    Transform _mainCamera;

    void Awake()
    {
        EventCenter.AddListener<object>("WheelChangeItem", OnChangeItem);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        _mainCamera = Global.Camera.transform;
    }

    void Update()
    {
        // Keeps the effect camera on the main camera every frame; _mainCamera is set in OnEnable,
        // which runs before any Update.
        _cameraTrans.position = _mainCamera.position;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<object>("WheelChangeItem", OnChangeItem);
    }

    void OnChangeItem(object args)
    {
        // args must be a Hashtable holding Sprites under "role" and "effect", otherwise these
        // casts throw.
        Hashtable vars = (Hashtable)args;
        gameObject.SetActive(true);
        _split.SetActive(false);
        _stars.SetActive(false);
        _role.sprite = (Sprite)vars["role"];
        _role.SetNativeSize();
        _roleEffect.sprite = (Sprite)vars["effect"];
        _roleEffect.SetNativeSize();
        _bg.color = new Color(0, 0, 0, 0.4f);
        // ChangeItem deactivates this object and then keeps yielding, which a coroutine started on
        // this component would not survive.
        CoroutineProxy.Start(ChangeItem());
    }

    IEnumerator ChangeItem()
    {
        int index = Global.wheelData.ChangedItemIndex;
        // A negative index means nothing changed, so only the camera plays.
        if (index < 0)
        {
            gameObject.SetActive(false);
            yield return Global.Camera.Play(CameraStatus.Play);
            yield break;
        }
        else if (Wheel.OnSuperWheel)
        {
            // On the super wheel the texts are refreshed at once with no animation, and the
            // changed index is cleared right away.
            _dynamicTexts.Init(Global.wheelData.items, 1);
            Global.wheelData.ResetChangedIndex();
            gameObject.SetActive(false);
            yield return Global.Camera.Play(CameraStatus.Play);
            yield break;
        }
        // Ready
        Wheel.SwitchToNormal();
        Wheel.Instance.SetPlaying(true);
        AudioPlayer.Play("WheelChange.mp3");
        // The wheel is snapped to the changed item's angle before the camera plays.
        float goleAngle = Wheel.Instance.GetRotateScript().GetAngle(Global.wheelData.ChangedItemIndex);
        Wheel.Instance.wheelRotate.transform.localEulerAngles = new Vector3(0, 0, goleAngle);
        // Runs on this component alongside the camera play below, while the object is still
        // active.
        StartCoroutine(ShowItems(goleAngle));
        Global.Camera.AwakeHandbook(true);
        yield return Global.Camera.Play(CameraStatus.Play);
        Global.Camera.AwakeHandbook(false);
        _split.SetActive(true);
        yield return new WaitForSeconds(_wait4ShowItems);
        yield return GameStateUtils.DisableInputUntil(Hide());
    }

    IEnumerator ShowItems(float goleAngle)
    {
        var indexes = Global.wheelData.ChangedList;
        var len = indexes.Count;
        if (len > 0)
        {
            _container.transform.localEulerAngles = new Vector3(0, 0, goleAngle);
            // The total period is split evenly, so 0.2 s over 4 items spawns one every 0.05 s.
            var waitGap = new WaitForSeconds(_showGapTotal / len);
            // Shared by every callback, so the stars turn on only for the first item that lands.
            bool flag = false;
            for (int i = 0; i < len; i++)
            {
                var effect = GameObject.Instantiate(_effectItem).transform;
                effect.SetParent(_container, false);
                effect.localPosition = Vector3.zero;
                // Matches each flying item to its slot's angle, read from the grandparent of that
                // slot's text.
                effect.localEulerAngles = new Vector3(0, 0, _dynamicTexts[indexes[i]].transform.parent.parent.localEulerAngles.z);
                effect.GetComponent<WheelHandbookEffectItem>().Show(indexes[i], _dynamicTexts[indexes[i]].Content, (index) =>
                {
                    // On landing, the wheel text for that slot switches to the item's new content.
                    _dynamicTexts[index].SetContent(Global.wheelData.items[index]);
                    if (!flag)
                    {
                        _stars.SetActive(true);
                        flag = true;
                    }
                });
                // Schedules the container's i-th child to be destroyed _destroyTime seconds later.
                GameObject.Destroy(_container.GetChild(i).gameObject, _destroyTime);
                yield return waitGap;
            }
        }
    }

    IEnumerator Hide()
    {
        yield return _bg.DOFade(0f, _fadeOut).WaitForCompletion();
        // Runs after the fade, so the next event with nothing changed takes the early-exit path.
        Global.wheelData.ResetChangedIndex();
        gameObject.SetActive(false);
        Wheel.Instance.SetPlaying(false);
    }
}
