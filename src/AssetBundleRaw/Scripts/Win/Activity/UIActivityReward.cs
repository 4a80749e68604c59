using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if !LUA_TEST

[XLua.Hotfix]
public class UIActivityReward : UIWin
{

    [SerializeField]
    private AttachSpriteToSpine[] _multiRewards = new AttachSpriteToSpine[5];

    [SerializeField]
    private GameObject _singleReward;

    [SerializeField]
    private GameObject _claim;

    [SerializeField]
    private GameObject _claimTimes;

    private UnityEngine.UI.Text _txtClaim;

    private UnityEngine.UI.Text _txtClaimTimes;

    private Param rewardParam;

    private bool _isFirstShow;

    private int _totalPages;

    private int _curPage;

    protected override void OnAwake()
    {
        base.OnAwake();
        _txtClaim = _claim.GetComponentInChildren<UnityEngine.UI.Text>(true);
        _txtClaimTimes = _claimTimes.GetComponent<UnityEngine.UI.Text>();
        _claim.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnBtnClaimClick);
    }

    private void OnBtnClaimClick()
    {
        if (rewardParam.Count <= 0)
        {
            Close();
        }
        else if (rewardParam.Count == 1)
        {
            StartCoroutine(Show1Reward());
        }
        else
        {
            GameStateUtils.DisableInputUntil(StartCoroutine(ShowMultiRewards()));
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _isFirstShow = true;
        _claim.SetActive(false);
        _claimTimes.SetActive(false);
        rewardParam = (Param)openParams;
        if (rewardParam.Count <= 0)
        {
            Close();
        }
        else
        {
            _totalPages = Mathf.CeilToInt((float)rewardParam.Count / (float)_multiRewards.Length);
            _curPage = 0;

            if (rewardParam.Count == 1)
            {
                StartCoroutine(Show1Reward());
            }
            else
            {
                GameStateUtils.DisableInputUntil(StartCoroutine(ShowMultiRewards()));
            }
        }
    }

    /// <summary>
    /// 显示单个奖励
    /// </summary>
    private IEnumerator Show1Reward()
    {
        HideAllSpines();
        _txtClaim.text = Language.GetText("Common.claimReward");
        var spine = _singleReward.GetComponent<AttachSpriteToSpine>();
        yield return ShowReward(spine, rewardParam.GetRewardDetailData(0));
        rewardParam.Remove1stData();
        yield return new WaitForSeconds(0.5f);
        _claim.SetActive(true);
        OpenReward(spine, rewardParam.IsRare(0));
        rewardParam.Remove1stRare();
    }

    /// <summary>
    /// 显示单个奖励
    /// </summary>
    private IEnumerator ShowReward(AttachSpriteToSpine spine, RewardDetailData reward)
    {
        var txtNum = spine.transform.FindChild("Num").GetComponent<UnityEngine.UI.Text>();
        txtNum.text = Utils.ShortenMoney(reward.Num);
        txtNum.gameObject.SetActive(false);
        spine.gameObject.SetActive(false);
        spine.Initialize(true);
        spine.Attach(Global.assets.rewardAssets.Get(reward.propertyKey), "jiangli", 0.8f);
        spine.PlayAnimationList(new List<string> { "appear", "loop" });
        spine.transform.GetChild(0).gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        spine.gameObject.SetActive(true);
    }

    private void OpenReward(AttachSpriteToSpine spine, bool isRare)
    {
        spine.transform.FindChild("Num").gameObject.SetActive(true);
        spine.PlayAnimationList(new List<string> { "Openthe", "reward" });
        spine.transform.GetChild(0).gameObject.SetActive(isRare);
    }
    /// <summary>
    /// 显示多个奖励
    /// </summary>
    private IEnumerator ShowMultiRewards()
    {
        HideAllSpines();
        _txtClaim.text = rewardParam.Count <= _multiRewards.Length ? Language.GetText("Common.claimReward") : Language.GetText("Common.continueClaimReward");
        _txtClaimTimes.text = string.Format(Language.GetText("Common.claimedSchedule"), _curPage++, _totalPages);
        if (_isFirstShow)
        {
            _claim.SetActive(false);
            _claimTimes.SetActive(false);
        }
        int count = 0;
        WaitForSeconds t = new WaitForSeconds(0.3f);
        int index = 0;
        int rewardCount = Mathf.Min(rewardParam.Count, _multiRewards.Length);
        while (index < rewardCount)
        {
            count++;
            yield return ShowReward(_multiRewards[index], rewardParam.GetRewardDetailData(0));
            yield return t;
            rewardParam.Remove1stData();
            index++;
        }
        _claim.SetActive(true);
        _claimTimes.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < count; i++)
        {
            OpenReward(_multiRewards[i], rewardParam.IsRare(0));
            yield return t;
            rewardParam.Remove1stRare();
        }
        _isFirstShow = false;
    }

    private void HideAllSpines()
    {
        _singleReward.SetActive(false);
        var len = _multiRewards.Length;
        for (int i = 0; i < len; i++)
        {
            _multiRewards[i].gameObject.SetActive(false);
        }
    }

    public class Param
    {
        private List<RewardDetailData> _rewardList = new List<RewardDetailData>();

        private List<bool> _rareList = new List<bool>();

        public Param(RewardData reward, List<bool> rareList)
        {
            reward.ShowReward(AddRewardDetail);
            _rareList = rareList;
        }

        public int Count
        {
            get
            {
                return _rewardList.Count;
            }
        }

        public RewardDetailData GetRewardDetailData(int index)
        {
            if (index < 0 || index >= _rewardList.Count)
            {
                return new RewardDetailData();
            }
            return _rewardList[index];
        }

        public bool IsRare(int index)
        {
            if (index < 0 || index >= _rareList.Count)
            {
                return false;
            }
            return _rareList[index];
        }

        public void Remove1stData()
        {
            if (_rewardList.Count > 0)
            {
                _rewardList.RemoveAt(0);
            }
        }

        public void Remove1stRare()
        {
            if (_rareList.Count > 0)
            {
                _rareList.RemoveAt(0);
            }
        }

        private void AddRewardDetail(int index, RewardDetailData rewardDetail)
        {
            _rewardList.Add(rewardDetail);
        }
    }
}
#endif
