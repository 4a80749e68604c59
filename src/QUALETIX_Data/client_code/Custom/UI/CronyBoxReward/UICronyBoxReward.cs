/*
 * Builds a three-segment progress bar of box rewards for one crony type. Init is a coroutine: it
 * gets the invite data from CronyMgr, waits a frame, then places and sets up each box item and
 * fills the slider one segment per box. While the component is enabled, invite-finished and
 * box-claimed events restart Init with the type stored by the last Init call. Disabling removes
 * those listeners and stops any Init still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密友助力奖杯节点
/// </summary>
[XLua.Hotfix]
public class UICronyBoxReward : MonoBehaviour
{
    [SerializeField]
    UICronyBoxRewardItem[] _processBoxList = null;
    [SerializeField]
    Slider _boxSlider = null;
    [SerializeField]
    Text _boxSliderText = null;
    [SerializeField]
    RectTransform _boxSliderRectTrans = null;

    CronyInviteData _inviteData = null;
    CronyType _cronyType;

    void OnEnable()
    {
        EventCenter.AddListener("CronyInviteFinish", OnCronyInviteFinish);
        EventCenter.AddListener("CronyGetBoxRewardFinish", OnCronyGetBoxRewardFinish);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("CronyInviteFinish", OnCronyInviteFinish);
        EventCenter.RemoveListener("CronyGetBoxRewardFinish", OnCronyGetBoxRewardFinish);

        StopAllCoroutines();
    }

    void OnCronyGetBoxRewardFinish(object obj)
    {
        StartCoroutine(Init(_cronyType));
    }

    void OnCronyInviteFinish(object obj)
    {
        StartCoroutine(Init(_cronyType));
    }

    public IEnumerator Init(CronyType cronyType)
    {
        _cronyType = cronyType;
        _inviteData = CSharpSingleton<CronyMgr>.Instance.GetCronyInviteItem(_cronyType);

        if(_inviteData == null)
            yield break;

        // The slider width (sizeDelta) is read only after this end-of-frame wait.
        yield return new WaitForEndOfFrame();

        int currentNum = 0;

        // The slider is rebuilt from zero on every refresh, so repeated Init calls do not add up.
        _boxSlider.value = 0;

        CronyBoxReward boxRewardData;
        for(int i = 0; i < _processBoxList.Length; i++)
        {
            boxRewardData = _inviteData.GetBoxReward(i + 1);
            // Boxes sit at equal thirds of the slider width, whatever the array length: a width of
            // 300 gives x = 100, 200 and 300.
            _processBoxList[i].Init(_cronyType, _inviteData, boxRewardData, _boxSliderRectTrans.sizeDelta.x * ((i + 1f) / 3f));

            // Example with targets 5, 10 and 20 and CurrentNum 7. The first box is reached, so it
            // adds a full third. The second box adds 1/3 × (7−5)/(10−5) ≈ 0.133. The third adds
            // nothing because 7 is not above 10. The bar ends at about 0.467.
            if(_inviteData.CurrentNum >= boxRewardData.TargetNumber)
            {
                _boxSlider.value += 0.33333334f;
            }
            else if(_inviteData.CurrentNum > currentNum)
            {
                _boxSlider.value += 0.33333334f * ((_inviteData.CurrentNum - currentNum) / (float)(boxRewardData.TargetNumber - currentNum));
            }

            // The previous box's target becomes the start of the next segment.
            currentNum = boxRewardData.TargetNumber;
        }

        _boxSliderText.text = string.Format("{0}/{1}", _inviteData.CurrentNum, _inviteData.MaxNum);
    }
}
