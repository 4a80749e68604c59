/*
 * Plain data holder for one guide step: dialog, click, swipe, mask and audio settings as public
 * fields, with no logic of its own.
 */
using UnityEngine;

public class GuideItem
{
    public int guideId;
    public GuideType guideType;
    public string dialogDesc;
    public bool isShowNext;
    public float dialogDelay;
    public float dialogPos;
    public string clickTarget;
    public float clickShowDelay;
    public float SwipeDelay;
    public float maskTarget;
    public float maskAnimation;
    public string audioName;
    public float audioDelay;
}
