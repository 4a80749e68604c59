/*
 * Panel for players outside a union: it lists recommended or searched unions in a VirtualList and
 * forwards apply, search, next-page and create actions. Show binds the panel to a UnionApply,
 * subscribes to both list events and requests recommendations. Each list event replaces the stored
 * list and rebuilds the virtual list, which then calls OnRequestItem to fill each row. Disabling
 * the panel unbinds it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Blue.Api
{
    public class UINonUnionPanel : MonoBehaviour
    {
        [SerializeField]
        private VirtualList _unionList;
        [SerializeField]
        private InputField _queryInput;
        [SerializeField]
        private Button _queryBtn;
        [SerializeField]
        private Button _refreshBtn;
        [SerializeField]
        private Button _createBtn;

        private UnionApply _unionApply;
        private List<ApplyUnionInfo> _unionInfos = new List<ApplyUnionInfo>();

        private void Awake()
        {
            _unionList.OnRequestItem = OnRequestItem;
            _queryBtn.onClick.AddListener(OnQueryClick);
            _refreshBtn.onClick.AddListener(OnRefreshClick);
            _createBtn.onClick.AddListener(OnCreateClick);
        }

        public void Show(UnionApply unionApply)
        {
            // Unsubscribes from any earlier UnionApply first, so a second Show does not leave
            // duplicate handlers.
            Hide();
            _unionApply = unionApply;
            _unionApply.OnRecommendUnionChangedEvent += OnUnionListChanged;
            _unionApply.OnQueryUnionRefreshEvent += OnUnionListChanged;
            _unionApply.RequestRecommendUnion();
        }

        private void Hide()
        {
            if (_unionApply != null)
            {
                _unionApply.OnRecommendUnionChangedEvent -= OnUnionListChanged;
                _unionApply.OnQueryUnionRefreshEvent -= OnUnionListChanged;
                _unionApply = null;
            }
        }

        private void OnDisable()
        {
            // Drops the subscriptions and the UnionApply reference; Show must run again after the
            // panel is re-enabled.
            Hide();
        }

        private void OnUnionListChanged(List<ApplyUnionInfo> unionInfos)
        {
            // Keeps the event's list by reference; rows index into it, so it must not shrink below
            // the count given to Rebuild.
            _unionInfos = unionInfos;
            _unionList.Rebuild(_unionInfos.Count);
        }

        private void OnRequestItem(VirtualListItem vItem)
        {
            // Each row is filled from the stored list at its own index and gets OnApplyClick as
            // its apply callback.
            vItem.gameObject.GetComponent<UIUnionItem>().InitData(_unionInfos[vItem.Index], OnApplyClick);
        }

        private void OnApplyClick(UIUnionItem item)
        {
            _unionApply.ApplyJoinUnion(item.GetUnionId());
        }

        private void OnQueryClick()
        {
            // An empty search box shows the recommended list again instead of sending a query for
            // an empty name.
            if (string.IsNullOrEmpty(_queryInput.text))
            {
                _unionApply.RequestRecommendUnion();
                return;
            }
            _unionApply.RequestQueryUnion(_queryInput.text);
        }

        private void OnRefreshClick()
        {
            _unionApply.RequestNextPageRecommendUnion();
        }

        private void OnCreateClick()
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCreatePanel));
        }
    }
}
