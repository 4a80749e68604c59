/*
 * Plays the win-amount popup. Show first displays the amount per multiple and triggers either a
 * single or a multiplied animation. The animation later calls OnShowMoneyDownDone to display the
 * full total. OnPlayDone, run when playback ends, sets the flag that WaitForPlayDone polls, stops
 * the animator, and triggers the wheel's gold effect during play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GainMoneyItem : MonoBehaviour
{
    private Transform _transform;

    private Animator _animator;

    private Text _moneyValueText;
    private Text _multipleText;
    
    private bool _isMultiple;
    private long _totalMoney;

    private bool _isPlayDone;

    void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        _animator = _transform.GetComponent<Animator>();
        _moneyValueText = _transform.Find("Value").GetComponent<Text>();
        _multipleText = _transform.Find("Multiple").GetComponent<Text>();

        // The animator stays off until Show, so nothing plays when the object is created.
        _animator.enabled = false;
    }

    public void Show(long totalMoney, int multiple)
    {
        _isPlayDone = false;
        _totalMoney = totalMoney;
        _isMultiple = multiple > 1;
        // This uses integer division: for a total of 1000 and a multiple of 4, it first shows 250
        // with "x4", and later 1000. A multiple of 0 throws here.
        _moneyValueText.text = Utils.FormatMoneyString((totalMoney / multiple).ToString());

        _animator.enabled = true;
        if (_isMultiple)
        {
            _multipleText.text = string.Format("x{0}", multiple);
            _animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Show_Multiple"));
        }
        else
        {
            _animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Show_Single"));
        }
    }
    
    /// <summary>
    /// 等待动画播放完毕
    /// </summary>
    public IEnumerator WaitForPlayDone()
    {
        // This yields once per frame and never ends if OnPlayDone is not reached.
        while (!_isPlayDone)
            yield return null;
    }

    /// <summary>
    /// gain money 动画播放完毕
    /// </summary>
    private void OnPlayDone()
    {
        _isPlayDone = true;
        _animator.enabled = false;

        //表现金币喷射效果
        ShowSpurtGoldEffect();
    }

    /// <summary>
    /// 动画event调用
    /// </summary>
    private void OnShowMoneyDownDone()
    {
        _moneyValueText.text = Utils.FormatMoneyString(_totalMoney.ToString());
    }

    private void ShowSpurtGoldEffect()
    {
        // The gold effect plays only while the camera is in Play status.
        if (Global.Camera.Status == CameraStatus.Play)
        {
            Wheel.Instance.wheelEffect.PlayGoldEff();
        }
    }
    
}
