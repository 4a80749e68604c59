/*
 * Fills a list with order lines for the local player, taken from a language array chosen by
 * whether the player is the team captain, one prefab instance per string. Initialize waits one
 * frame, takes the player's team, subscribes to its captain changes and builds the list. A later
 * captain change rebuilds it only when the player's own role flips.
 */
using System.Collections;
using UnityEngine;

public class UIUnionCompetitionUnionOrderComponent : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _contentGroup;
    [SerializeField]
    private Transform _listContent;
    [SerializeField]
    private GameObject _orderPrefabItem;

    private UnionCompetitionModelTeam _myTeam;
    private string _captainOrderKey = "UnionCompeititon.order.captain.msg";
    private string _sailorOrderKey = "UnionCompeititon.order.sailor.msg";
    /// <summary>
    /// Empty until InitInfo loads it, so CreateOrderList builds nothing before that.
    /// </summary>
    private string[] orderList = new string[0];

    private bool _isCaptain;

    public IEnumerator Initialize(UnionCompetitionModel competitionModel)
    {
        yield return null;
        _myTeam = competitionModel.GetMyTeam();
        ResetTeamModel(_myTeam);
        InitInfo();
        yield return CreateOrderList();
    }

    void InitInfo()
    {
        _isCaptain = IsCaptain();
        orderList = Language.GetArray(!_isCaptain ? _sailorOrderKey : _captainOrderKey);
    }

    /// <summary>
    /// Old items are destroyed immediately, so they are gone before new ones are added. The method
    /// then waits for the end of the frame and adds one item per string, in array order.
    /// </summary>
    IEnumerator CreateOrderList()
    {
        HideAllInList();

        yield return new WaitForEndOfFrame();

        for (int i = 0; i < orderList.Length; i++)
        {
            var item = GetCronyItemPrefab();
            item.Init(orderList[i]);
        }
    }

    /// <summary>
    /// Parents the new instance under _listContent with worldPositionStays false and resets its
    /// position and scale. The prefab must carry UIUnionCompetitionOrderItem for the caller's Init
    /// call to work.
    /// </summary>
    UIUnionCompetitionOrderItem GetCronyItemPrefab()
    {
        GameObject crony = GameObject.Instantiate(_orderPrefabItem);
        crony.SetActive(true);
        crony.transform.SetParent(_listContent, false);
        crony.transform.localPosition = Vector3.zero;
        crony.transform.localScale = Vector3.one;
        return crony.GetComponent<UIUnionCompetitionOrderItem>();
    }

    void HideAllInList()
    {
        //destroy immediately
        UIUnionCompetitionOrderItem[] orders = _listContent.GetComponentsInChildren<UIUnionCompetitionOrderItem>();
        for (int i = 0, imax = orders.Length; i < imax; i++)
        {
            GameObject.DestroyImmediate(orders[i].gameObject);
        }
    }

    /// <summary>
    /// False when there is no team; otherwise compares the captain's uid with the local user's.
    /// </summary>
    bool IsCaptain()
    {
        return _myTeam != null && _myTeam.CaptainModel.GetCaptainUid() == Global.userData.uid;
    }

    /// <summary>
    /// Toggles the canvas group's GameObject rather than its alpha.
    /// </summary>
    public void Show(bool isShow)
    {
        _contentGroup.transform.gameObject.SetActive(isShow);
    }

    public void ResetTeamModel(UnionCompetitionModelTeam myTeam)
    {
        if (_myTeam != null)
        {
            _myTeam.OnCaptainChangedEvent -= OnCaptainChanged;
            _myTeam = null;
        }

        _myTeam = myTeam;

        if (_myTeam != null)
        {
            _myTeam.OnCaptainChangedEvent += OnCaptainChanged;
        }
    }

    /// <summary>
    /// Rebuilds only when the local player becomes or stops being captain; other captain changes
    /// leave the list as it is.
    /// </summary>
    void OnCaptainChanged()
    {
        if (IsCaptain() != _isCaptain)
        {
            InitInfo();
            StartCoroutine(CreateOrderList());
        }
    }


}
