/*
 * Runs the bomb-attack animation. ToBoom starts the launch animators and a coroutine that shows
 * the target island through AttackIslandMgr and moves the camera to the bomb view. It also gives
 * the island manager a WaitForShow callback that reads the shared _wait start time. InstallBomb
 * then flies the animated object over a chosen building and drops it, calling back when it lands.
 * BackToWheel restores the main UI and play camera and hides the island.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BoomAttackAniController : MonoSingleton<BoomAttackAniController>
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _birdAni;
    [SerializeField] private GameObject _iconObj;

    private AttackIslandMgr _islandMgr;
    /// <summary>
    /// Time.time recorded when the camera move to the bomb view begins; WaitForShow measures
    /// elapsed time from it.
    /// </summary>
    private float _wait;

    protected override void OnAwake()
    {
        base.OnAwake();
        _islandMgr = AttackIslandMgr.Instance;
    }

    public void ToBoom(IslandData islandData)
    {
        _animator.enabled = true;
        _animator.SetTrigger("Start");
        _birdAni.SetTrigger("Start");
        StartCoroutine(CameraMoveToBoom(islandData));
        AudioPlayer.Play("Carnival_BombInstall.mp3");
    }

    private IEnumerator CameraMoveToBoom(IslandData islandData)
    {
        _wait = Time.time;
        // Set before ShowIsland so the island manager can query it. It returns true for 4.8
        // seconds, so with a start of 10.0 it is true at 14.0 and false from 14.8.
        _islandMgr.WaitForShow = WaitForShow;
        _islandMgr.ShowIsland(islandData);
        yield return Global.Camera.Play(CameraStatus.Boom);
    }

    private bool WaitForShow()
    {
        return Time.time - _wait < 4.8f;
    }

    public IEnumerator BackToWheel()
    {
        yield return Yielders.GetWaitForSeconds(0.2f);
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Attack);
        AttackTargetUser.Hide();
        yield return Global.Camera.Play(CameraStatus.Play);
        EventCenter.Invoke("UIMainBuyActive", true);
        AttackIslandMgr.Instance.HideIsland();
        ClearDataAndStatus();
    }

    public void InstallBomb(int buildingIndex, System.Action onFinish)
    {
        AudioPlayer.Play("Carnival_BombUse.mp3");
        _birdAni.SetTrigger("Boom");
        var targetBuilding = AttackIslandMgr.Instance.Island.GetBuilding(buildingIndex).transform;
        // Turned off so the Animator no longer drives this transform while the tweens below move
        // it.
        _animator.enabled = false;
        // First a linear 0.73 s flight to 5 units above the building. On arrival the icon scales
        // in after 0.3 s, and after 0.5 s the object drops to 2 units above the building with a
        // bounce. onFinish fires only when that drop completes.
        _animator.transform
            .DOMove(targetBuilding.position + Vector3.up * 5f, 0.73f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                _iconObj.SetActive(true);
                _iconObj.transform.DOScale(Vector3.one * 0.0075f, 0.5f).SetDelay(0.3f);
                _animator.transform
                    .DOMove(targetBuilding.position + Vector3.up * 2f, 0.6f)
                    .SetEase(Ease.OutBounce)
                    .SetDelay(0.5f)
                    .OnComplete(() => onFinish?.Invoke());
            });
    }
}
