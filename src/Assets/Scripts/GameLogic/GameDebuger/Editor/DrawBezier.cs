/*
 * Each frame, resamples a curve through six editable 2D control points into a LineRenderer and
 * moves six marker objects onto those points. The S key shows a popup and the B key hides it.
 */
using UnityEngine;

public class DrawBezier : MonoBehaviour
{

    public GameObject[] balls;
    int pointCount = 300;
	public Vector2 pos0 = Vector2.zero;
	public Vector2 pos1 = Vector2.one * 0.25f;
	public Vector2 pos2 = Vector2.one * 0.5f;
	public Vector2 pos3 = Vector2.one * 0.75f;
	public Vector2 pos4 = Vector2.one * 1.0f;
	public Vector2 pos5 = Vector2.one * 1.0f;
	public Popup popUp;
    public GameObject line;
    LineRenderer LineRenderer;

	// Use this for initialization
	void Awake()
	{
		LineRenderer = line.GetComponent<LineRenderer>();
		// The vertex count is set once here, and Update writes indices 0 to pointCount-1, so both
		// must use the same count.
		LineRenderer.SetVertexCount(pointCount);
	}
	
	// Update is called once per frame
	void Update () {
		for(int ind = 0; ind<pointCount; ind++)
		{
			// t runs from 1/300 at ind 0 up to exactly 1.0 at ind 299, so t = 0 itself is never
			// sampled.
			Vector3 tmpPos = Bezier.GetPoint(pos0, pos1, pos2, pos3, pos4, pos5, (ind + 1) * (1.0f / pointCount));
			LineRenderer.SetPosition(ind, tmpPos);
		}
		// balls needs at least six entries. Each Vector2 becomes a position with z = 0.
		balls[0].transform.position = pos0;
		balls[1].transform.position = pos1;
		balls[2].transform.position = pos2;
		balls[3].transform.position = pos3;
        balls[4].transform.position = pos4;
        balls[5].transform.position = pos5;

        if (Input.GetKeyDown(KeyCode.S))
        {
            StartCoroutine(popUp.Show());
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(popUp.Hide());
        }
    }
}
