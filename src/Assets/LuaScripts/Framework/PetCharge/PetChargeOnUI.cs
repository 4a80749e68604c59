/*
 * Plays a one-shot feeding effect: a heart arcs across the screen between two projected world
 * points, a main icon appears, then an outline image fades in and out while a line object tracks a
 * followed transform. Show is the coroutine entry and runs PlayHeart then PlayOutline in sequence.
 * Initialize clones the serialized _main and _hit objects under PetMgr's root and looks up the
 * heart and outline children. _follow must be set in Show before PlayOutline reads it. At the end
 * the clones and this object are destroyed, so an instance plays only once.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PetChargeOnUI : MonoBehaviour
{
    [SerializeField]
    GameObject _main;
    [SerializeField]
    GameObject _hit;

    Transform _heart;//UI上的爱心
    Image _outLine;
    Transform _follow;

    void Awake()
    {
        //进入UIRoot需要换图层渲染模式
        Canvas canvas = GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.planeDistance = 5;
        canvas.sortingLayerID = SortingLayer.NameToID("UI");

        //UI元素初始化
        Initialize();
    }
    //lua调用的开始
    public IEnumerator Show(Vector3 heartPos, Vector3 mainPos, Vector3 btnPos, Transform line , Transform follow , System.Action callBackWhenRise , System.Action callBackFinish)
    {
        //UI元素初始化
        Initialize();

        //为了和3D物体同步
        line.gameObject.SetActive(false);
        gameObject.SetActive(true);

        _follow = follow;
        //小心心出现在鱼的嘴上
        AudioPlayer.Play("petFeed.mp3");
        _hit.SetActive(true);
        _hit.transform.position = heartPos;//transform单位为世界坐标
        //小心心从鱼嘴飞到鱼儿的面前（此时爱心为world space）
        yield return PlayHeart(heartPos, mainPos);

        //主图标出现
        _main.SetActive(true);
        // Runs once the main icon is active, before the outline fade starts.
        callBackWhenRise(); //主图标出现的时候调用此方法
        //喂食口水出现
        yield return PlayOutline(line, btnPos);

        //UI归位销毁
        _main.SetActive(false);
        _hit.SetActive(false);
        gameObject.SetActive(false);
        // The clones sit under PetMgr's root rather than under this object, so destroying this
        // object alone would leave them behind.
        Destroy(_main);
        Destroy(_hit);
        Destroy(gameObject);

        callBackFinish();

        if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
            PetGuide.feedingFinished = true;
        }
    }
    //UI元素初始化
    void Initialize()
    {
        // _heart doubles as the "already initialized" flag; Awake and Show both call this, and
        // without the guard the objects would be cloned twice.
        if (_heart != null)            return;

        // The field is overwritten by its clone, so later code only touches the copy.
        _main = Object.Instantiate(_main);
        _main.transform.SetParent(PetMgr.Instance.Root);
        _hit = Object.Instantiate(_hit);
        _hit.transform.SetParent(PetMgr.Instance.Root);

        _heart = transform.FindChild("heart");
        _outLine = transform.FindChild("bg/outline").GetComponent<Image>();

        _main.SetActive(false);
        _hit.SetActive(false);
        _heart.gameObject.SetActive(false);
        _outLine.gameObject.SetActive(false);
    }
    //小心心从鱼嘴飞到鱼儿的面前 （此时爱心为world space）
    IEnumerator PlayHeart(Vector3 startPos, Vector3 endPos)
    {
        yield return null;

        startPos = Global.uiCamera.WorldToScreenPoint(startPos);
        endPos = Global.uiCamera.WorldToScreenPoint(endPos);

        _heart.position = startPos;
        _heart.gameObject.SetActive(true);

        float t = 0;
        _hit.SetActive(false);

        float dHor = endPos.x - startPos.x;//爱心水平方向走的距离
        float dVer = endPos.y - startPos.y;//爱心垂直方向的距离
        const float keepTime = 0.5f;
        while (t < keepTime)
        {
            t += Time.deltaTime;
            // Horizontal motion is linear and vertical is quadratic, so the path curves: at
            // t=0.25, x has covered half of dHor but y only a quarter of dVer. t can overshoot 0.5
            // on the last frame, which the snap below corrects.
            _heart.position = startPos + new Vector3(dHor / keepTime * t, dVer * t * t / keepTime / keepTime);
            //爱心飞行的同时还进行了图片的旋转
            _heart.eulerAngles = new Vector3(0, 0, 120 * t / keepTime);
            yield return null;
        }

        _heart.position = endPos;
        // _hit lives in world space, so the screen point is converted back.
        _hit.transform.position = Global.uiCamera.ScreenToWorldPoint(endPos);
        _hit.SetActive(true);
        yield return null;

        _heart.gameObject.SetActive(false);
    }
    //喂食口水出现
    IEnumerator PlayOutline(Transform line, Vector3 btnPos)
    {
        _outLine.gameObject.SetActive(true);
        const float keepTime = 0.5f;

        float t = 0;
        Color color = Color.white;
        color.a = 0;
        _outLine.color = color;

        while (t < keepTime)
        {
            // The line stays hidden for the first 0.2s, then follows _follow every frame.
            if (!line.gameObject.activeInHierarchy && t >= 0.2f)
            {
                line.gameObject.SetActive(true);
            }
            line.position = _follow.position;
            // t*2 reaches 1 at 0.5s, so alpha ramps over the whole phase.
            color.a = Mathf.Lerp(0, 1, t * 2);//color.a逐渐变大
            _outLine.color = color;
            t += Time.deltaTime;
            yield return null;
        }
        line.position = _follow.position;
        color.a = 1;
        _outLine.color = color;

        yield return null;


        bool flag = false;
        // t counts back down from where the fade-in stopped, mirroring it; Lerp clamps, so alpha
        // stays 1 while t is above 0.5.
        while (t > 0)
        {
            line.position = _follow.position;
            color.a = Mathf.Lerp(0, 1, t*2);
            _outLine.color = color;
            t -= Time.deltaTime;//color.a又逐渐变0
            yield return null;

            // flag makes _hit move to btnPos only once, when about 0.2s remain.
            if (!flag && t <= 0.2f)
            {
                flag = true;
                _hit.SetActive(false);
                _hit.transform.position = btnPos;
                _hit.SetActive(true);
            }
        }
        yield return new WaitForSeconds(0.5f);
        line.gameObject.SetActive(false);
    }
}
