using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskCenterContentInvite : MonoBehaviour
{
    [SerializeField]
    GameObject _loadingParentGO;

    Transform _transform;
    GameObject _gameObject;

    Transform _scrollTrans;
    GameObject _itemTemplateGO;
    List<InviteActivityItem> _itemList = new List<InviteActivityItem>();

    void Awake()
    {
        InitUI();
    }

    void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;

        for (int i = 0, iMax = _transform.childCount; i < iMax; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Scroll":
                    _scrollTrans = child;
                    _itemTemplateGO = child.Find("Item").gameObject;
                    break;
                default:
                    break;
            }
        }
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
        if (!_gameObject.activeSelf) { return; }

        _loadingParentGO.SetActive(false);

        var stepList = MonoSingleton<InviteMgr>.Instance.inviteStepList;
        for (int i = 0, iMax = stepList.Count; i < iMax; i++)
        {
            if (i >= _itemList.Count)
            {
                _itemList.Add(Instantiate(_itemTemplateGO, _scrollTrans, false).GetComponent<InviteActivityItem>());
            }
            _itemList[i].gameObject.SetActive(true);
            _itemList[i].SetItem(stepList[i]);
        }
    }
}
