/*
 * Reward item drawn as a bubble: on appear it plays a sound and the Spine animation "1" once, then
 * loops "2". Selection enlarges the Spine background and icon, tints the background yellow and
 * shows a highlight image, and unselection tweens everything back. Clicks on the child button go
 * to the shared click handler.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class RewardItem_Bubble : RewardItem {
    private GameObject _selectGO;
    private SkeletonGraphic _spine;

    protected override void InitUI() {
        base.InitUI();
        _selectGO = imageRootTrans.Find("SelectedImage").gameObject;
        _spine = imageRootTrans.Find("BackgroundSpine").GetComponent<SkeletonGraphic>();
        _selectGO.SetActive(false);

        // The button is looked up among the image root's children, so the first Button found there
        // gets the listener.
        imageRootTrans.GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(OnClickItem);
    }

    private void OnClickItem() {
        if (_onClickHandler != null) {
            _onClickHandler(this);
        }
    }

    protected override void InitConfig() {
        _audioName = "RewardsBox_ShowReward.mp3";
    }

    protected override void SetupScale(string propertyKey) {
        base.SetupScale(propertyKey);

        // Runs after the base setup, so these values replace whatever the base chose: piece icons
        // 0.5, all others 0.7.
        if (propertyKey.Equals("piece")) {
            ImageScale = 0.5f;
        } else {
            ImageScale = 0.7f;
        }
    }

    public override void OnAppear() {
        base.OnAppear();

        PlayAudio();

        // Re-initializing before each appear lets the sequence start again from animation "1".
        _spine.Initialize(true);
        _spine.ChangeAnimation("1", false, 1);
        // The handler removes itself on the first Complete, so the switch to the looping "2"
        // happens once per appear.
        _spine.AnimationState.Complete += OnAppearSpineComplete;
    }

    private void OnAppearSpineComplete(Spine.AnimationState state, int trackIndex, int loopCount) {
        _spine.AnimationState.Complete -= OnAppearSpineComplete;
        _spine.ChangeAnimation("2", true, 1);
    }

    public override void SetOnSelected() {
        base.SetOnSelected();
        IsSelected = true;

        _spine.transform.DOScale(Vector3.one * 1.2f, 0.2f);
        // Scales relative to ImageScale, e.g. 0.7 becomes 0.77; SetUnSelected tweens back to
        // ImageScale itself.
        iconImage.transform.DOScale(ImageScale * 1.1f, 0.2f);
        _spine.color = Color.yellow;
        _selectGO.SetActive(true);
    }

    public override void SetUnSelected() {
        base.SetUnSelected();
        IsSelected = false;

        _spine.transform.DOScale(Vector3.one, 0.2f);
        iconImage.transform.DOScale(ImageScale, 0.2f);
        _spine.color = Color.white;
        _selectGO.SetActive(false);
    }
}
