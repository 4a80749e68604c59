/*
 * Shows the player's privilege badges: a VIP icon with a renew button, a platform VIP icon, and a
 * login-entry privilege icon. The states come from Global.userData and the sprites from
 * Global.assets.nickAssets. RefreshStatus re-applies all three from the current user data, so call
 * it again after that data changes. Both the VIP icon and the renew button open the VIP panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivilegeIcons : MonoBehaviour
{
     
    [SerializeField]
    private GameObject _vipGO;                      
    [SerializeField]
    private GameObject _carryOnGO;                 
    [SerializeField]
    private Image _vipIconImage;                    
    [SerializeField]
    private Image _platformVipImage;                
    [SerializeField]
    private Image _loginPrivilegeImage;             
      
    void Awake()
    {
        _vipIconImage.GetComponent<Button>().onClick.AddListener(OnClickVip);
        _carryOnGO.GetComponent<Button>().onClick.AddListener(OnClickVip);
    }

    public void RefreshStatus()
    {
        SetVIP();
        SetQQVip();
        SetPrivilege();
    }

    private void SetVIP()
    {
        // Active VIP shows the icon with grey status true and hides the renew button; overdue
        // shows both with grey status false; notVIP hides both; any other status leaves them
        // unchanged.
        switch (Global.userData.Vip.Status)
        {
            case VIPStatus.vip:
                _vipGO.SetActive(true);
                _vipIconImage.sprite = Global.assets.nickAssets.GetIcon(Global.userData.Vip.Status);
                Utils.SetImageGreyStatus(_vipIconImage, true);
                _carryOnGO.SetActive(false);
                break;
            case VIPStatus.overdue:
                _vipGO.SetActive(true);
                _vipIconImage.sprite = Global.assets.nickAssets.GetIcon(Global.userData.Vip.Status);
                Utils.SetImageGreyStatus(_vipIconImage, false);
                _carryOnGO.SetActive(true);
                break;
            case VIPStatus.notVIP:
                _vipGO.SetActive(false);
                _carryOnGO.SetActive(false);
                break;
        }
    }

    private void SetQQVip()
    {
        _platformVipImage.gameObject.SetActive(Global.userData.qqPrivilege != QQVipType.none);
         
        // The active state just set doubles as the check for whether a platform VIP exists.
        if (!_platformVipImage.gameObject.activeSelf)
            return;

        _platformVipImage.sprite = Global.assets.nickAssets.GetQQPrivilegeIcon(Global.userData.qqPrivilege);
        _platformVipImage.SetNativeSize();
        // The layout size is 1.3 times the native size, so a 40 by 30 sprite is laid out at 52 by
        // 39.
        LayoutElement elem = _platformVipImage.GetComponent<LayoutElement>();  
        elem.preferredHeight = _platformVipImage.preferredHeight * 1.3f;     
        elem.preferredWidth = _platformVipImage.preferredWidth * 1.3f;       
    }

    private void SetPrivilege()
    { 
        // The icon is hidden for loginType 3 with privilegeEnter below 0, or for loginType 4 with
        // privilegeEnter below 1; any other login type always shows it.
        if ((Global.loginType == 3 && Global.userData.privilegeEnter < 0) ||             
            (Global.loginType == 4 && Global.userData.privilegeEnter < 1))           
        {
            _loginPrivilegeImage.gameObject.SetActive(false);
            return;
        }
        _loginPrivilegeImage.gameObject.SetActive(true);

        PrivilegeEnter privilegeEnter = Global.assets.nickAssets.MapLoginTypeToPrivilegeType(Global.loginType);
        _loginPrivilegeImage.sprite = Global.assets.nickAssets.GetEnterPrivilegeIcon(privilegeEnter);
        LayoutElement elem = _loginPrivilegeImage.GetComponent<LayoutElement>();           
        elem.preferredHeight = _loginPrivilegeImage.preferredHeight * 1.3f;     
        elem.preferredWidth = _loginPrivilegeImage.preferredWidth * 1.3f;    
        
        // Only loginType 3 changes the grey status, set to true when privilegeEnter is positive;
        // at 0 the icon still shows, with false.
        if (Global.loginType == 3)    
            Utils.SetImageGreyStatus(_loginPrivilegeImage, Global.userData.privilegeEnter>0);   
    }

    public void OnClickVip()
    {
        // The menu is toggled only when an instance exists and has a popup open, before the panel
        // opens with the main UI tween duration.
        if(null != UIMenu.Instance && UIMenu.Instance.HasPopup)
        {
            UIMenu.Instance.ToggleMenu();
        }
        VIPMgr.ShowPanel(VIPMgr.Source.none, Config.MainUITweenDuration);
    }

}
