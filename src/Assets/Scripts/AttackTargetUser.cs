/*
 * Shows one on-screen panel for the island being attacked. The static Show coroutine loads and
 * instantiates the prefab when no live instance exists, then assigns the island data to fill the
 * nickname and head, then runs ShowInternal on that instance. ShowInternal plays zero, one or two
 * shield-break effects and pops in the head and nickname background. It then decides whether to
 * show the friend-attack activity panel. Hide shrinks the panel away and destroys its GameObject
 * once the tween finishes, after which Unity's overloaded null check makes the next Show load the
 * prefab again.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AttackTargetUser : MonoBehaviour
{
    /// <summary>
    /// The single live panel, assigned only by Show.
    /// </summary>
    public static AttackTargetUser mInstance;

    /// <summary>
    /// Static, so it holds the most recent prefab load and is unloaded when the panel is destroyed.
    /// </summary>
    private static GameAssetRequest request;

    [SerializeField] private GameObject _attackFriendActivityPrefab;
    [SerializeField] private Transform _attackFriendActivityTransform;
    public Transform container;
    public Transform shield1;
    public Transform shield2;
    public Text nick;
    public HeadImage headImage;

    [SerializeField] private RectTransform headContainer;
    [SerializeField] private RectTransform nickBG;

    private IslandData mData;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        // Everything starts hidden so nothing appears until data is assigned and ShowInternal
        // runs.
        container.gameObject.SetActive(false);
        shield1.gameObject.SetActive(false);
        shield2.gameObject.SetActive(false);
        _attackFriendActivityTransform.gameObject.SetActive(false);
    }

    // OnDestroy is called when the MonoBehaviour will be destroyed.
    private void OnDestroy()
    {
        request.Unload();
    }

    public IslandData data
    {
        get => mData;
        set
        {
            mData = value;
            // Null data leaves the container as it was; only non-null data activates it.
            if (mData != null)
            {
                container.gameObject.SetActive(true);
                nick.text = Utils.ShortenNick(mData.nick, 4);
                headImage.SetHead(mData.head, mData.headUrl, null);
            }
        }
    }

    // Coroutine to show the attack target user.
    public static IEnumerator Show(IslandData data, int shieldNum)
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/AttackUI/AttackTargetUser");
            yield return request;
            var go = Instantiate(request.asset as GameObject);
            go.name = "AttackTargetUser";
            mInstance = go.GetComponent<AttackTargetUser>();
        }

        mInstance.data = data;
        // Runs on the instance rather than in the caller's coroutine, so the animation stops if
        // the panel is destroyed.
        mInstance.StartCoroutine(mInstance.ShowInternal(shieldNum));
    }

    private void ShowAttackFriendActivityPanel()
    {
        if (AttackController.Instance.attackInfoData == null || AttackController.Instance.currentIslandData == null)
        {
            _attackFriendActivityTransform.gameObject.SetActive(false);
            return;
        }

        // Shown only when the "fightFriend" activity is visible, a friend can be attacked, and the
        // current target is an empty island.
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("fightFriend")
            && CSharpSingleton<AttackFriendActivityMgr>.Instance.CanAttackFriend()
            && AttackController.Instance.currentIslandData.attackTargetType == (int) AttackTargetType.EMPTY_ISLAND)
        {
            _attackFriendActivityTransform.gameObject.SetActive(true);
            // The activity prefab is instantiated at most once; later calls only reactivate the
            // existing child.
            if (_attackFriendActivityTransform.childCount > 0)
            {
                return;
            }

            var go = Instantiate(_attackFriendActivityPrefab).transform;
            go.SetParent(_attackFriendActivityTransform, false);
        }
        else
        {
            _attackFriendActivityTransform.gameObject.SetActive(false);
        }
    }

    // Coroutine to show the attack target user with a shield breaking animation.
    private IEnumerator ShowInternal(int shieldNum)
    {
        // Head and nickname stay at zero scale until the shield effects finish.
        headContainer.localScale = Vector3.zero;
        nickBG.localScale = Vector3.zero;
        var delay = 0.0f;
        if (shieldNum > 0)
        {
            shield1.gameObject.SetActive(true);
            // One shield sits centred at x 0; with two, shield1 moves to x -128 and shield2
            // appears 0.2 s later at its own position.
            shield1.localPosition = new Vector3(shieldNum == 1 ? 0 : -128, 283.7f, -11.37384f);
            AudioPlayer.Play("ShieldBreakWhenAttackOthers.mp3");
            if (shieldNum == 2)
            {
                yield return new WaitForSeconds(0.2f);

                shield2.gameObject.SetActive(true);
                AudioPlayer.Play("ShieldBreakWhenAttackOthers.mp3");
            }

            // Any positive shieldNum waits 1 s before the head appears; zero or less skips the
            // shields and the wait.
            delay = 1.0f;
        }

        // Killing tweens on these targets stops an earlier show or hide tween, including a hide
        // whose OnComplete would destroy the panel.
        DOTween.Kill(headContainer);
        DOTween.Kill(nickBG);
        DOTween.Kill(_attackFriendActivityTransform);
        yield return new WaitForSeconds(delay);
        // The head starts squashed at 0.5 by 0.8 and overshoots to full size in 0.2 s, while the
        // nickname background widens from 0 starting 0.1 s later.
        headContainer.localScale = new Vector3(0.5f, 0.8f, 1);
        headContainer.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        nickBG.localScale = new Vector3(0, 1, 1);
        nickBG.DOScaleX(1, 0.2f).SetDelay(0.1f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.2f);
        ShowAttackFriendActivityPanel();
    }

    // Hide the attack target user.
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.HideInternal();
        }
    }

    // Internal method to hide the attack target user with animations.
    public void HideInternal()
    {
        // If the container was never activated, hiding does nothing and the object is not
        // destroyed.
        if (!container.gameObject.activeSelf)
        {
            return;
        }

        nickBG.DOScaleX(0, 0.2f);
        _attackFriendActivityTransform.gameObject.SetActive(false);
        // The head shrinks after a 0.1 s delay, so destruction happens about 0.3 s after the hide
        // starts.
        headContainer.DOScale(0, 0.2f).SetDelay(0.1f).OnComplete(() =>
        {
            OnHideComplete();
        });
    }

    // Called when the hide animation is complete.
    private void OnHideComplete()
    {
        container.gameObject.SetActive(false);
        shield1.gameObject.SetActive(false);
        shield2.gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
