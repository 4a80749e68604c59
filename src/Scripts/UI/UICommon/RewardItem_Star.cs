/*
 * Reward item that plays its sound as soon as it appears, then, when the appear action finishes,
 * starts the "star" Spine animation and the "loop" Animator trigger.
 */
using UnityEngine;
using DG.Tweening;

public class RewardItem_Star : RewardItem {
    private PropSpineController _spineController;
    private Animator _animator;

    protected override void InitUI() {
        base.InitUI();
        // The Spine controller is found from the item root, not from the image root like the
        // Animator.
        _spineController = _transform.Find("Root/BackgroundSpine").GetComponent<PropSpineController>();
        _animator = imageRootTrans.GetComponent<Animator>();
    }

    protected override void InitConfig() {
        _audioName = "RewardsBox_ShowReward.mp3";
    }

    protected override void SetupScale(string propertyKey) {
        base.SetupScale(propertyKey);

        // Piece icons get 0.6 and all others 0.85, replacing the base value.
        if (propertyKey.Equals("piece")) {
            ImageScale = 0.6f;
        } else {
            ImageScale = 0.85f;
        }
    }

    public override void OnAppear() {
        base.OnAppear();
        PlayAudio();
    }

    public override void OnAppearActionDone() {
        base.OnAppearActionDone();
        _spineController.Play("star");
        _animator.SetTrigger(StringToIDHelper.Instance.GetStateID("loop"));
    }
}
