using UnityEngine;

public class BallController : MonoBehaviour
{
    public LineRenderer LineRenderer;

    public BallController()
    {
    }

    // Use this for initialization
    void Start()
    {
        LineRenderer.SetVertexCount(100);
    }

    // Update is called once per frame
    public void Update()
    {
        for (int IND = 0; IND < 100; IND++)
        {
        }
    }
}
