/*
 * Places and runs a clickable entrance for the carnival bomb event on the wheel body. The static
 * LoadAsset coroutine loads the prefab, parents it under the wheel and keeps the request in a
 * static field that the instance unloads on exit or destroy. The enter animation waits until the
 * novice guide and the guide animator are done. Update later removes the entrance once the boom
 * event is offline.
 */
using System.Collections;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.Events;
public class BombEntrance : MonoSingleton<BombEntrance>
{
    static GameAssetRequest _request;
    public static IEnumerator LoadAsset()
    {
        _request = GameAssets.LoadAsync<GameObject>("WheelBoom/BoomEntrance");
        yield return _request;
        GameObject go = GameObject.Instantiate(_request.asset as GameObject);
        go.transform.SetParent(Wheel.Instance.wheelBody, false);
    }

    private RaycastHelper _raycast;
    private Animator _animator;
    [SerializeField]
    private GameObject _effect;

    protected override void OnAwake()
    {
        base.OnAwake();
        _animator = GetComponentInChildren<Animator>(true);
        _raycast = GetComponent<RaycastHelper>();
        _raycast.OnClick = OnClick;
        // Keeps the entrance hidden and shown in step with the wheel's guide animator.
        Wheel.Instance.guideAnimator.MarkEventOnHide(HideAni);
        Wheel.Instance.guideAnimator.MarkEventOnShowFinish(ShowAni);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _request.Unload();
    }

    void Start()
    {
        Show();
    }

    private void Show(object args = null)
    {
        if (!Global.userData.IsOnNoviceGuide && !Wheel.Instance.guideAnimator.IsPlaying())
        {
            ShowAni();
        }
        else
        {
            // Show is retried on guide finish; ShowAni removes this listener once enter has been
            // triggered.
            EventCenter.AddListener("NewbieGuideFinish", Show);
        }
    }

    private void ShowAni()
    {
        if (Global.userData.IsOnNoviceGuide)
        {
            // The listener stays registered here, so Show is tried again on the next
            // NewbieGuideFinish.
            return;
        }
        _animator.SetTrigger("enter");
        EventCenter.RemoveListener("NewbieGuideFinish", Show);
    }

    public static void PlayEffect()
    {
        if (Instance == null)
        {
            return;
        }
        // Turning the effect off and on restarts it even while it is already active.
        Instance._effect.SetActive(false);
        Instance._effect.SetActive(true);
    }

    void Update()
    {
        // The period check runs only on frames divisible by 200, so for example frames 200 and 400
        // but not 201.
        if (Time.frameCount % 200 == 0 && MonoSingleton<CarnivalMgr>.Instance.CurrentPeriod == CarnivalPeriod.Offline && MonoSingleton<CarnivalMgr>.Instance.CurrentType == "boom")
        {
            HideAni();
            if (Wheel.IsCarnivalWheel)
            {
                Wheel.Instance.OnClickSwitch();
            }
            // Exit is deferred by 1 so the exit animation can play before the object is destroyed.
            OntimeCallback.AddEvent(gameObject, Exit, 1);
        }
    }

    private void HideAni()
    {
        _animator.SetTrigger("exit");
    }

    private void Exit()
    {
        _request.Unload();
        Destroy(gameObject);
    }

    private void OnClick()
    {
        if (!Enable())
        {
            return;
        }
        if (!MonoSingleton<CarnivalMgr>.Instance.data.HasUnlocked)
        {
            TopTip.Show(string.Format(Language.GetText("Carnival.Bomb.Unlock"),
                MonoSingleton<CarnivalMgr>.Instance.data.UnlockIslandId), 2f);
            return;
        }
        // Past the checks, the wheel switches only while the event is online; in any other period
        // the click does nothing.
        if (MonoSingleton<CarnivalMgr>.Instance.CurrentPeriod == CarnivalPeriod.Online)
        {
            Wheel.Instance.OnClickSwitch();
        }

    }

    private bool Enable()
    {
        // Clicks are ignored during a guide, while content is disabled, or when the camera is not
        // in Play status.
        return !GuideMgr.Instance.IsGuideing && GameStateMgr.Instance.ContentEnabled && Global.Camera.Status == CameraStatus.Play;
    }

}
