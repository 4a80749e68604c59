/*
 * Fills the task center's invite-reward list. On enable it shows the loading object, waits for the
 * invite manager to fetch step data, then fills item views cloned from the "Item" template under
 * the "Scroll" child. A reward-success event refills the list while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskCenterContentInvite : MonoBehaviour
{
    [SerializeField]
    GameObject _loadingParentGO;

    Transform _scrollTrans;
    GameObject _itemTemplateGO;
    List<InviteActivityItem> _itemList = new List<InviteActivityItem>();

    void Awake()
    {
        _scrollTrans = transform.Find("Scroll");
        _itemTemplateGO = _scrollTrans.Find("Item").gameObject;
    }

    void OnEnable()
    {
        EventCenter.AddListener("GetInviteRewardSuccess", SetContent);
        StartCoroutine(SetupContent());
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("GetInviteRewardSuccess", SetContent);
    }

    IEnumerator SetupContent()
    {
        _loadingParentGO.SetActive(true);
        yield return CoroutineProxy.Start(MonoSingleton<InviteMgr>.Instance.RequestInviteStepData());
        SetContent();
    }

    void SetContent(object args = null)
    {
        // Ignores the event when it arrives while this object is inactive.
        if (!gameObject.activeSelf) { return; }

        _loadingParentGO.SetActive(false);

        var stepList = MonoSingleton<InviteMgr>.Instance.inviteStepList;
        for (int i = 0, iMax = stepList.Count; i < iMax; i++)
        {
            // Item views are pooled: a clone is made only when there are more steps than views.
            // With 3 existing views and 5 steps, two more are made and all five are set.
            if (i >= _itemList.Count)
            {
                _itemList.Add(Instantiate(_itemTemplateGO, _scrollTrans, false).GetComponent<InviteActivityItem>());
            }
            _itemList[i].gameObject.SetActive(true);
            _itemList[i].SetItem(stepList[i]);
        }
    }
}
