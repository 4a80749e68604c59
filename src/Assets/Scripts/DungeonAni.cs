/*
 * Drifts a UI element across its parent rect. After a frame delay it moves each frame by a
 * direction that is re-rolled every 60th frame around (Xspeed, Yspeed). Once its anchored position
 * passes the parent's size on either axis, it snaps back to its start and waits out the delay
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
public class DungeonAni : MonoBehaviour
{
    [SerializeField] private float Xspeed = 1;
    [SerializeField] private float Yspeed;
    [SerializeField] private float XspeedRange = 0.4f;
    [SerializeField] private float YspeedRange = 0.03f;
    [SerializeField] private int delayFrames = 100;

    private RectTransform parentRect;

    private RectTransform rect;

    private float XlimitDistance;
    
    private float YlimitDistance;

    private Vector3 startPos;

    private Vector3 direction = new Vector3();

    private int delayFrame;

    private void Awake()
    {
        delayFrame = delayFrames;
        parentRect = transform.parent.GetComponent<RectTransform>();
        rect = transform.GetComponent<RectTransform>();
        // The start position and the parent size are read only here, so the limits do not follow
        // later changes to the parent.
        startPos = rect.anchoredPosition;
        XlimitDistance = parentRect.sizeDelta.x;
        YlimitDistance = parentRect.sizeDelta.y;
    }

    private void Update()
    {
        delayFrame--;
        if (delayFrame > 0)
            return;
       
        //横向移动
        if (Time.frameCount%60 == 0)
        {
            direction.Set(Xspeed + Random.Range(-XspeedRange, XspeedRange),
                Yspeed + Random.Range(-YspeedRange, YspeedRange), 0);
        }
        transform.Translate(direction);
        if (Mathf.Abs(rect.anchoredPosition.x) > XlimitDistance || Mathf.Abs(rect.anchoredPosition.y) > YlimitDistance)
        {
            delayFrame = delayFrames;
            rect.anchoredPosition = startPos;
        }
    }
}
