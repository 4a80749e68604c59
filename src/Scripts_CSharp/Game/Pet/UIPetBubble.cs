/*
 * A pooled UI bubble that starts near a given rect, floats upward with a small sideways drift and
 * fades out, returning itself to its pool once fully transparent; Init must run first, since
 * Update uses the pool and speed it sets.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIPetBubble : MonoBehaviour
{
	private RectTransform trans;
	private Image img;
	private ObjectPool pool;
	private Vector2 speed;
	private Color c;
	private Vector2 anchor
	{
		get
		{
			return trans.anchoredPosition;
		}
		set
		{
			trans.anchoredPosition = value;
		}
	}

	private void Awake()
	{
		trans = transform as RectTransform;
		img = GetComponent<Image> ();
	}

	public void Init(ObjectPool pool, RectTransform rect, Transform parent)
	{
		transform.SetParent (parent);
		transform.localScale = Vector3.one * Random.Range (0.1f, 0.5f);
		this.pool = pool;
		speed = new Vector2 (Random.Range (-15f, 15f), Random.Range (70f, 90f));
		c = Color.white;
		if (CSharpSingleton<UIPetMgr>.Instance.IsCarryMasking)
		{
			c *= 0.2f;
		}
		c.a = Random.Range (0.8f, 1f);
		img.color = c;
		transform.position = rect.position;
		// Offsets the bubble up to 100 units from the rect's centre in anchored space.
		anchor += Random.insideUnitCircle * 100f;
	}

	private void Update()
	{
		anchor += speed * Time.deltaTime;

		c = img.color;
		// Alpha drops 0.4 per second, so a bubble starting at 0.8 to 1 lasts 2 to 2.5 seconds.
		c.a -= Time.deltaTime * 0.4f;
		if (c.a <= 0f)
		{
			pool.Recycle (gameObject);
			return;
		}
		img.color = c;
	}
}
