/*
 * Hosts the two union group views at the bottom of the union tab and decides which of them are
 * visible. Awake hides both, and nothing appears until Init runs. Init hides both in the editor or
 * when share entries are hidden. Otherwise it shows each view only when its platform flag is set
 * and its dynamic config switch equals 1, and then calls its Show. While the panel is enabled, a
 * change in the player's own position triggers Init again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 帮派围群（公会Tab底部）
/// </summary>
public class UnionGroupPanel : MonoBehaviour
{
    [SerializeField]
    private UnionGroupWX _wxGroup;
	[SerializeField] private UnionGroupQQ _qqGroup;

    void Awake()
    {
        InitBtn();
    }

    void OnEnable()
    {
        EventCenter.AddListener("PositionChangeSelf", OnMyUnionPositionChange);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("PositionChangeSelf", OnMyUnionPositionChange);
    }

    void OnMyUnionPositionChange(object obj)
    {
        // The event payload must be a boxed int, or the cast throws. Group data is reset only when
        // the new position is chief.
        if ((int)obj == ((int)UnionMemberType.Chief))
        {
            //刷新数据
            CSharpSingleton<UnionGroupMgr>.Instance.GroupData.ResetData();
        }

        // Init runs 0.1 seconds later through a coroutine, not right away.
        StartCoroutine(PositionChangeUpdatePanel());
    }

    IEnumerator PositionChangeUpdatePanel()
    {
        yield return new WaitForSeconds(0.1f);

        Init();
    }

    void InitBtn()
    {
        _wxGroup.gameObject.SetActive(false);
		_qqGroup.gameObject.SetActive(false);
    }

    public void Init()
    {
        if (Application.isEditor || Global.IsHideShareEntry)
        {
            InitBtn();
            return;
        }
		
		if (Global.isWeiXin && DynamicConfig.GetInt(DynamicConfigKeys.WXGroupSwitch) == 1)
        {
            _wxGroup.gameObject.SetActive(true);
            _wxGroup.Show();
        }
        else
        {
            _wxGroup.gameObject.SetActive(false);
        }

        if (Global.isQQ && DynamicConfig.GetInt(DynamicConfigKeys.QQGroupSwitch) == 1)
        {
            _qqGroup.gameObject.SetActive(true);
            _qqGroup.Show();
        }
        else
        {
            _qqGroup.gameObject.SetActive(false);
        }
    }
}
