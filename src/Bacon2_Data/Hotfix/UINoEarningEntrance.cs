/*
 * Drives a floating entry for a no-earnings countdown through static state. Init reads the
 * f_income block, stores the duration, message and start moment, and loads the prefab once. The
 * spawned instance destroys itself in Update when the countdown runs out, and clicking it opens
 * the UINoEarning panel.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
public class UINoEarningEntrance:MonoBehaviour
{
    private static GameAssetRequest _request;

    private static UINoEarningEntrance _noEarning;

    //多少秒倒计时
    private static int remainTime = 0;

    //进入倒计时时间
    private static DateTime backTime;

    //是否有倒计时
    private static bool hasCount;

    private static string _msg;
    /// <summary>
    /// Seconds left: with a time of 600 and 100 seconds since backTime this gives 500, and it goes
    /// negative once more than 600 seconds have passed.
    /// </summary>
    private static int countDownSec =>  remainTime - (int)(DateTime.Now - backTime).TotalSeconds;

    /// <summary>
    /// 倒计时结束关闭收益面板
    /// </summary>
    public static bool isNoEarning  =>  hasCount && countDownSec > 0;

    public static string countDown  =>  Utils.SecondToHMS( countDownSec );

    //提示内容
    public static string msg {
        get => _msg;
        private set { _msg = value; }
    }

    public static void Init( JsonData json )
    {
        json = JsonUtils.GetJson( json, "f_income" );
        if( json == null || json.Keys.Count <= 0 ) {
            hasCount = false;
            return;
        }

        hasCount = true;
        remainTime = JsonUtils.GetInt( json, "time", 0 );
        msg = JsonUtils.GetString( json, "msg" );
        backTime = DateTime.Now;

        CoroutineProxy.Start( Instantiate() );
    }

    static IEnumerator Instantiate()
    {
        // Unity's overloaded null check also treats a destroyed instance as null, so a later Init
        // can spawn a new one.
        if( _noEarning != null ) {
            yield break;
        }

        _request = GameAssets.LoadAsync<GameObject>( "Common/UI/UI_NoEarningEntrance" );
        yield return _request;
        _noEarning = UnityEngine.Object.Instantiate( _request.asset as GameObject ).GetComponent<UINoEarningEntrance>();
    }

    public static void ShowTip()
    {
        if( string.IsNullOrEmpty( msg ) ) {
            return;
        }

        TopTip.Show( msg );
    }

    private void Awake()
    {
        // Restarts the countdown from the moment the entry is spawned, after the asset load.
        backTime = DateTime.Now;
    }

    private void OnEnable()
    {
        transform.SetAsFirstSibling();
    }

    private void Update()
    {
        if( hasCount && ! isNoEarning ) {
            hasCount = false;
            Destroy( gameObject );
        }
    }

    public void OnClick()
    {
        StartCoroutine( UINoEarning.Show() );
    }
}
