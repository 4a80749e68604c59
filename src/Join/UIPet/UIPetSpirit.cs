/*
 * Animates a UI Spine graphic that rises from below its parent at a random speed, scale,
 * horizontal position and transparency, then deactivates once it passes above the parent's height.
 * Show restarts it, and Start stores the parent size in static fields shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIPetSpirit : MonoBehaviour
{
    private static float heigh;
    private static float width;
    private SkeletonGraphic spirit;
    private float speed;

    public bool active
    {
        get { return gameObject.activeSelf; }
    }

    private Vector2 anchor
    {
        get { return (transform as RectTransform).anchoredPosition; }
        set { (transform as RectTransform).anchoredPosition = value; }
    }

    void Awake()
    {
        spirit = GetComponent<SkeletonGraphic>();
    }

    void Start()
    {
        var v = (transform.parent as RectTransform).rect;
        heigh = v.height;
        width = (transform.parent as RectTransform).rect.width;
    }

    public void Show()
    {
        speed = Random.Range(20, 50f);
        transform.localScale = Vector3.one * Random.Range(0.2f, 0.4f);
        // x stays at least 50 units inside each side edge of the parent; y -50 starts it below the
        // bottom.
        anchor = new Vector2(Random.Range(50f, width - 50f), -50f);
        gameObject.SetActive(true);

        if (CSharpSingleton<UIPetMgr>.Instance.IsCarryMasking)
        {
            spirit.color = new Color(0.2f, 0.2f, 0.2f);
        }
        else
        {
            spirit.color = Color.white;
        }
        // Alpha is set after the tint is chosen, since both branches above overwrite the full
        // colour.
        var c = spirit.color;
        c.a = Random.Range(0.5f, 1f);
        spirit.color = c;
    }

    void Update()
    {
        anchor += speed * Vector2.up * Time.deltaTime;
        // With a parent height of 800, the graphic hides once y exceeds 850.
        if (anchor.y - heigh > 50f)
        {
            gameObject.SetActive(false);
        }
    }
}
