/*
 * Shows one shared reward popup under a given transform, loading its prefab asynchronously on
 * first use and reusing it after. Both Show overloads first run Initialize, which creates and
 * wires the shared instance if needed, then reparents, positions, scales and activates it. Only
 * after that do they fill in the rewards, so the instance exists before SetReward runs. Hide only
 * deactivates the shared instance, and destroying it unloads the asset request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecallStageReward : MonoBehaviour
{
    private Transform _transform;
    private GameObject _gameObject;
    private Transform _rewardParentTrans;
    private GameObject _rewardItemPrefab;
    private List<RewardPreviewItem> _rewardItemList;

    private static RecallStageReward s_instance;
    private static GameAssetRequest s_request;

    public RecallStageReward()
    {
        _rewardItemList = new List<RewardPreviewItem>();
    }

    private void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;
        _rewardParentTrans = _transform.Find("Rewards");
        _rewardItemPrefab = _rewardParentTrans.GetChild(0).gameObject;
        // The first child under Rewards is the template and is also the first entry in the item
        // list. Both are passed, with the parent, to the reward display.
        _rewardItemList.Add(_rewardItemPrefab.GetComponent<RewardPreviewItem>());
    }

    public static IEnumerator Show(Transform target, RecallStageInfo data)
    {
        yield return Initialize(target);

        s_instance.SetReward(data);
    }

    public static IEnumerator Show(Transform target, CronyBoxReward data)
    {
        yield return Initialize(target);

        s_instance.SetReward(data);
    }

    private static IEnumerator Initialize(Transform target)
    {
        if (null == s_instance)
        {
            s_request = GameAssets.LoadAsync<GameObject>("TaskCenter/RecallStageReward");

            // The load finishes before instantiation, so s_request.asset is ready when it is read.
            yield return s_request;

            var inst = Instantiate(s_request.asset as GameObject);
            s_instance = inst.GetComponent<RecallStageReward>();
            s_instance.InitUI();
        }

        // Reparenting runs on every call, so the popup follows the target of the latest Show call.
        // It gets a fixed offset of 50,50 and a scale of 1.3.
        s_instance._transform.SetParent(target);
        s_instance._transform.localPosition = new Vector3(50, 50, 0);
        s_instance._transform.localEulerAngles = Vector3.zero;
        s_instance._transform.localScale = Vector3.one * 1.3f;

        s_instance._gameObject.SetActive(true);
    }

    private void SetReward(RecallStageInfo data)
    {
        data.reward.ShowByAutoLoadPreviewItem(_rewardItemPrefab, _rewardParentTrans, _rewardItemList);
    }

    private void SetReward(CronyBoxReward data)
    {
        data.GetBoxReward().ShowByAutoLoadPreviewItem(_rewardItemPrefab, _rewardParentTrans, _rewardItemList);
    }

    public static void Hide()
    {
        if (null != s_instance)
        {
            s_instance._gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (s_request != null)
        {
            s_request.Unload();
        }
    }
}
