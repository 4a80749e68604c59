/*
 * Reward item with an Animator: after its appear action it plays a sound and fires the "chuxian"
 * trigger, and before hiding it fires "xiaoshi" and waits for that animation to finish.
 */
using System.Collections;
using UnityEngine;

public class RewardItem_Light : RewardItem {
    private Animator _animator;

    protected override void InitUI() {
        base.InitUI();
        _animator = imageRootTrans.GetComponent<Animator>();
    }

    protected override void InitConfig() {
        _audioName = "GainReward.mp3";
    }

    public override void OnAppearActionDone() {
        base.OnAppearActionDone();
        PlayAudio();
        _animator.SetTrigger(StringToIDHelper.Instance.GetStateID("chuxian"));
    }

    public override IEnumerator BeforeHide() {
        _animator.SetTrigger(StringToIDHelper.Instance.GetStateID("xiaoshi"));
        // Polls once per frame until layer 0's current state reaches normalized time 1.
        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
            yield return null;
        }
    }
}
