/*
 * Wraps a share toggle for one share type. Init loads the toggle's default state and its
 * visibility. Share and ShareFriend either start a share or report a failed result when sharing is
 * off, and both then record the toggle state. Init has to run first so that _shareType is set.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShareToggle : MonoBehaviour
{
    [SerializeField] Toggle _selectToggle;

    [SerializeField] RectTransform _contentRect;

    TencentShareType _shareType;
    //收否显示
    public bool IsOn { get { return _selectToggle.isOn && _contentRect.gameObject.activeSelf && !Global.IsHideShareEntry; } }
    public void Init(TencentShareType shareType, bool isShow = true)
    {
        _shareType = shareType;
        _selectToggle.isOn = CSharpSingleton<PlatformSocialData>.Instance.GetShareDefaultStatus(_shareType);
        _contentRect.gameObject.SetActive(isShow && !Global.IsHideShareEntry)
        ;
    }

    public void SaveToggleStatus()
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ToggleReportShare(_shareType, IsOn);
        CSharpSingleton<PlatformSocialData>.Instance.SetShareFinishStatus(_shareType, true);
    }

    public void Share(ShareCallback onShareResult = null, object obj = null)
    {
        if (IsOn)
        {
            // Only Platform.Tencent passes obj on to ShareMgr.
            if (Global.platform == Platform.Tencent)
            {
                CSharpSingleton<ShareMgr>.Instance.Share(_shareType, onShareResult, obj);
            }
            else
            {
                CSharpSingleton<ShareMgr>.Instance.Share(_shareType, onShareResult);
            }
        }
        else
        {
            // With sharing off, the callback gets a result with IsSucc false at once.
            FriendShareResult result = new FriendShareResult();
            result.IsSucc = false;
            if (onShareResult != null)
            {
                onShareResult(result);
            }
        }
        // Runs on both paths, so it records IsOn and sets the finish status to true even when no
        // share started.
        SaveToggleStatus();
    }

    public void ShareFriend(ShareCallback onShareResult = null)
    {
        if (IsOn)
        {
            // Always shares as BeyondFriend, while SaveToggleStatus below still records under
            // _shareType.
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.BeyondFriend, onShareResult);
        }
        else
        {
            FriendShareResult result = new FriendShareResult();
            result.IsSucc = false;
            if (onShareResult != null)
            {
                onShareResult(result);
            }
        }
        SaveToggleStatus();
    }
}
