/*
 * Fills one row of the reward popup with a reward's icon and amount, read by key from DungeonMgr's
 * LastRewardInfo. For money with a positive extra rate, it first shows the base amount. It then
 * plays a Spine effect and counts the number up to the full amount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIDungeonRewardGetItem : MonoBehaviour
{
    [SerializeField]
    Text _num;

    [SerializeField]
    Image _icon;

    [SerializeField]
    GameObject _spineNode;
    
    long originalNum;
    long targetNum;

    /// <summary>
    /// Hides the effect each time the row is enabled, so a recycled row does not show a leftover
    /// animation.
    /// </summary>
    void OnEnable()
    {
        _spineNode.SetActive(false);
    }

    public void SetView(string key, Sprite icon,int _extraRate)
    {
        _icon.sprite = icon;

        _icon.SetNativeSize();
        if(_extraRate>0&& key == "money")
        {
            targetNum= ParseValue(key);
            // Recovers the base amount from the boosted total. For example, a target of 1200 at
            // rate 20 gives 1200 / 1.2 = 1000. The 100f makes the division floating point, and the
            // cast truncates the result.
            originalNum = (long)(targetNum / (1 + _extraRate / 100f));
            _num.text = Utils.FormatNum(originalNum);
            PlayExtraEffect();
        }
        else
        {
            _num.text = FormatNum(key);
        }
    }

    void PlayExtraEffect()
    {
        StartCoroutine(PlaySpine());
    }

    /// <summary>
    /// Timing: a 0.5 s wait, then the effect appears, then a further 0.5 s wait, a 1 s count-up and
    /// a 1 s hold before the effect is hidden.
    /// </summary>
    IEnumerator PlaySpine()
    {
        yield return Yielders.GetWaitForSeconds(0.5f);
        var _skeletonGraphic = _spineNode.GetComponent<Spine.Unity.SkeletonGraphic>();
        yield return new WaitForEndOfFrame();
        _spineNode.SetActive(true);
        _skeletonGraphic.ChangeAnimation("animation", false, 1);
        yield return IncreaseNum();
        yield return new WaitForSeconds(1f);
        _spineNode.SetActive(false);
    }

    IEnumerator IncreaseNum()
    {
        yield return new WaitForSeconds(0.5f);
        var startTime = Time.time;
        float duration = 1;
        while (Time.time - startTime< duration)
        {
            // Lerp works in floats, so large amounts can be imprecise while counting. The
            // assignment after the loop writes the exact target.
            _num.text = Utils.FormatNum((long)Mathf.Lerp(originalNum, targetNum,(Time.time - startTime)/ duration));
            yield return null;
        }
        _num.text = Utils.FormatNum(targetNum);
    }

    long ParseValue(string key)
    {
        // A key missing from rewardJson yields 0.
        return JsonUtils.GetLong(MonoSingleton<DungeonMgr>.Instance.Data.LastRewardInfo.rewardJson, key, 0);
    }

    string FormatNum(string key)
    {
        // Only money goes through Utils.FormatNum; other rewards show the plain integer.
        if (key == "money")
        {
            return Utils.FormatNum(ParseValue(key));
        }
        else
        {
            return ParseValue(key).ToString();
        }
    }
}
