/*
 * Window that fetches the dungeon reward list from the server each time it opens and shows either
 * a no-reward message or a virtual list of UIDungeonRewardItem rows. OnAwake hides the loading
 * spinner, the list and the message; OnOpen shows the spinner and starts the "dungeon/rewards"
 * request; RequestCallback hides the spinner, has DungeonMgr's data parse the rewards and sizes
 * the list, whose rows are filled on demand by OnRequestItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDungeonRewardList : UIWin
{
    [SerializeField] private Button _closeBtn = null;
    [SerializeField] private GameObject _loading = null;
    [SerializeField] private NoMessageWrapper _noReward = null;
    [SerializeField] private VirtualList _virtualList = null;

    protected override void OnAwake()
    {
        base.OnAwake();

        _virtualList.OnRequestItem = OnRequestItem;

        _loading.SetActive(false);
        _virtualList.transform.parent.gameObject.SetActive(false);
        _noReward.gameObject.SetActive(false);
        _noReward.SetText(string.Format(Language.GetText("UI.Dungeon.RewardList.NoReward"), Language.GetText("UI.Dungeon.BossName")));

        _closeBtn.onClick.AddListener(Close);
    }

    protected override void OnStart()
    {
        GameObject go = Instantiate(Global.assets.loadingPrefab);
        // Passing false keeps the spinner's own local layout under _loading.
        go.transform.SetParent(_loading.transform, false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        _loading.SetActive(true);
        StartCoroutine(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/rewards", RequestCallback));
    }

    private void RequestCallback(LitJson.JsonData json)
    {
        int ret = JsonUtils.GetRequestRet(json);

        _loading.SetActive(false);

        // A nonzero ret goes to the general error handler, and the list and the message both stay
        // hidden.
        if (0 != ret)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
            return;
        }

        MonoSingleton<DungeonMgr>.Instance.Data.ParseRewardList(json);

        if (MonoSingleton<DungeonMgr>.Instance.Data.rewardInfo.Count == 0)
        {
            _noReward.gameObject.SetActive(true);
            return;
        }
        _virtualList.transform.parent.gameObject.SetActive(true);
        _virtualList.Rebuild(MonoSingleton<DungeonMgr>.Instance.Data.rewardInfo.Count);
    }

    private void OnRequestItem(VirtualListItem vItem)
    {
        // Index is bounded by the count passed to Rebuild, which is rewardInfo's count.
        int i = vItem.Index;

        UIDungeonRewardItem item = vItem.gameObject.GetComponent<UIDungeonRewardItem>();
        item.Init(MonoSingleton<DungeonMgr>.Instance.Data.rewardInfo[i]);
    }
}
