/*
 * Moves this object under the Scene, Content or Popup canvas of Global.canvas at Awake, chosen by
 * the serialized layer, and puts it on the "UI" layer. Outside the editor the component then
 * removes itself in Start.
 */
using UnityEngine;

public class CanvasLayout : MonoBehaviour
{
    public enum Layer
    {
        Scene = 10,
        Content = 20,
        Popup = 30,
    }

    public enum MatchMode
    {
        Adaptive = 0,
        MatchHeight = 1,
        MatchWidth = 2,
    }

    [SerializeField]
    private Layer layer = Layer.Content;

    [HideInInspector]
    public MatchMode matchMode;

    void Awake()
    {
        if (Global.canvas == null)
        {
            // The error is skipped in the editor for parented objects and during DestroyGame; in
            // every case the object keeps its current parent.
            if (!Application.isEditor || transform.parent == null)
            {
                if (Global.gameStatus != GameStatus.DestroyGame)
                {
                    Debug.LogError(string.Format("Global.canvas is null. Game status: {0} GameObject: {1}", Global.gameStatus, gameObject.name));
                }
            }
            return;
        }

        Transform canvasTransform;
        switch (layer)
        {
            case Layer.Scene:
                canvasTransform = Global.canvas.Scene.transform;
                break;
            case Layer.Content:
                canvasTransform = Global.canvas.Content.transform;
                break;
            case Layer.Popup:
            // Any value besides Scene and Content, including undefined casts, falls back to Popup.
            default:
                canvasTransform = Global.canvas.Popup.transform;
                break;
        }

        int UILayer = LayerMask.NameToLayer("UI");
        if (gameObject.layer != UILayer)
        {
            gameObject.layer = UILayer;
        }

        // Passing false keeps the local position, rotation and scale relative to the new parent.
        transform.SetParent(canvasTransform, false);
    }

    void Start()
    {
        if (!Application.isEditor)
        {
            Destroy(this);
        }
    }
}
