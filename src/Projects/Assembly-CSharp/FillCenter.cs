/*
 * Shows a separately instantiated mesh over the interior of a sliced UI Image, placed under a
 * shared "FillCenter" container, and keeps it matched to that interior. Awake quits early unless a
 * static switch is on and the container exists. It then derives size and position offsets from the
 * sprite border, creates the mesh from a per-type cached prefab, and sets its material's colour or
 * texture. Start and every LateUpdate call Fill, which resizes or moves the mesh only when the
 * image's rect, lossy scale or position changed. A static list records enabled instances, and when
 * it holds more than one, every listed instance is switched off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Add "FillCenter" behaviour to all background image
/// </summary>
[RequireComponent(typeof(Image))]
public class FillCenter : MonoBehaviour
{
    /// <summary>
    /// Instances that passed OnEnable after Start and have not been disabled since; OnEnable uses
    /// the count to detect more than one at a time.
    /// </summary>
    private static List<FillCenter> fillCenters;

    public FillCenterType type;
    public Color color;
    public Texture texture;
    /// <summary>
    /// Static field initializers run before instance ones, so this starts as "default"; Awake
    /// replaces that or an empty value with "default" plus a counter, e.g. "default0", then
    /// "default1".
    /// </summary>
    public string identify = defaultIdentify;

    private static bool fillCenterEnable = false;
    /// <summary>
    /// Types whose prefab sharedMaterial already got its texture offset and scale, so later
    /// instances of the same type leave the shared material alone.
    /// </summary>
    private static List<FillCenterType> settedTypes = new List<FillCenterType>();
    private static int identifyIncrement = 0;
    private static string defaultIdentify = "default";
    private bool mFillEnabled;
    private static Dictionary<FillCenterType, GameObject> centerPrefabs = new Dictionary<FillCenterType, GameObject>();
    private bool isStarted;
    private Image image;
    /// <summary>
    /// Zero scale and a far-off position differ from any real transform, so the first Fill always
    /// applies scale and position.
    /// </summary>
    private Vector3 lossyScale = Vector3.zero;
    private Vector3 position = new Vector3(-10000, -10000, -10000);
    private Rect rect;
    private Rect centerRect;
    private Vector4 border;

    private GameObject center;
    /// <summary>
    /// Extra size added to the mesh per axis; Awake sets it to 0, 1.5 or 3 depending on which
    /// borders exist.
    /// </summary>
    private Vector2 scaleOffset = Vector2.one * 1.5f;
    private Vector3 positionOffset = Vector3.zero;

    /// <summary>
    /// Looked up by name and cached once found; while missing, every access searches again and
    /// returns null.
    /// </summary>
    public static Transform container
    {
        get
        {
            if (mContainer == null)
            {
                GameObject obj = GameObject.Find("FillCenter");
                if (obj != null) mContainer = obj.transform;
            }
            return mContainer;
        }
    }

    private static Transform mContainer;

    private void Awake()
    {
        if (!fillCenterEnable)
        {
            Destroy(this);
            return;
        }

        if (fillCenters == null) fillCenters = new List<FillCenter>();

        if (container == null)
        {
            Destroy(this);
            Debug.LogError("FillCenter container not found.");
            return;
        }

        if (!fillCenterEnable)
        {
            Destroy(this);
            return;
        }

        // Blank or "default" identifiers get a unique numbered value; any other value is only
        // trimmed.
        if (string.IsNullOrEmpty(identify) || identify.Trim() == defaultIdentify) identify = defaultIdentify + (identifyIncrement++);
        identify = identify.Trim();


        image = GetComponent<Image>();

        border = image.sprite.border;
        // A left border shifts the mesh -1.5 and a right border +1.5, so borders on both sides
        // cancel to 0; the same holds for bottom and top on y.
        positionOffset.x = (border.x != 0 ? -scaleOffset.x : 0) + (border.z != 0 ? scaleOffset.x : 0);
        positionOffset.y = (border.y != 0 ? -scaleOffset.y : 0) + (border.w != 0 ? scaleOffset.y : 0);

        // With no border on an axis the extra size is 0, with both borders it stays 1.5, and with
        // one border it doubles to 3. With only a left border, the mesh grows by 3 and moves 1.5
        // toward the bordered side.
        scaleOffset.x *= (border.x != 0 || border.z != 0) ? (border.x == 0 || border.z == 0 ? 2 : 1) : 0;
        scaleOffset.y *= (border.y != 0 || border.w != 0) ? (border.y == 0 || border.w == 0 ? 2 : 1) : 0;

        center = InstantiateCenter(this.type);
        center.transform.SetParent(container, false);

        if (this.type == FillCenterType.Color)
        {
            MeshRenderer renderer = center.GetComponentInChildren<MeshRenderer>();
            // Unity's renderer.material gives this renderer its own material copy, so each Color
            // instance keeps its own colour.
            renderer.material.color = color;
        }
        else
        {
            MeshRenderer renderer = center.GetComponentInChildren<MeshRenderer>();
            Material mat = null;
            Texture tex = null;
            if (type != FillCenterType.Texture)
            {
                // The shared material is common to every mesh made from this prefab, so its
                // texture settings are applied only by the first instance of each type.
                mat = renderer.sharedMaterial;
                tex = mat.mainTexture;
                if (settedTypes.Contains(type))
                {
                    tex = null;
                }
                else
                {
                    settedTypes.Add(type);
                }
            }
            else
            {
                // Texture instances write their own texture into a per-renderer material copy, so
                // instances do not overwrite each other.
                mat = renderer.material;
                tex = texture;
            }
            if (tex != null)
            {
                // Crops the texture to its interior. For a 100x100 texture with border
                // (10,20,10,20), offset is (0.1,0.2) and scale is (0.8,0.6).
                Vector2 offset = new Vector2(border.x / tex.width, border.y / tex.height);
                Vector2 scale = new Vector2((tex.width - border.x - border.z) / tex.width, (tex.height - border.y - border.w) / tex.height);

                mat.mainTexture = tex;
                mat.mainTextureOffset = offset;
                mat.mainTextureScale = scale;
            }
        }
        // Turns off the image's own centre fill and shows the mesh, since center and image are
        // both set by now.
        fillEnabled = true;
    }

    private void Start()
    {
        Fill();
        isStarted = true;
        // Unity's first OnEnable runs before Start and returns early here, so registration is done
        // from Start instead.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!isStarted) return;
        if (center != null)
        {
            center.gameObject.SetActive(mFillEnabled);
        }
        // When a second instance registers, every listed instance, including this one, is switched
        // off and its path logged; only a lone instance switches itself on.
        fillCenters.Add(this);
        if (fillCenters.Count > 1)
        {
            Debug.LogWarning("FillCenter can only active one at the same time. Current total count: " + fillCenters.Count);
            foreach (FillCenter tmp in fillCenters)
            {
                Debug.LogWarning(Utils.GetTransformPath(tmp.transform));
                tmp.fillEnabled = false;
            }
        }
        else
        {
            fillEnabled = true;
        }
    }

    private void OnDisable()
    {
        if (center != null)
        {
            center.gameObject.SetActive(false);
        }
        // The list can still be null if the component destroyed itself in Awake before creating
        // it.
        if (fillCenters != null) fillCenters.Remove(this);
    }

    private void OnDestroy()
    {
        if (center != null)
        {
            // The mesh is parented to the container, not to this object, so it must be destroyed
            // explicitly.
            Destroy(center);
        }
    }

    private void LateUpdate()
    {
        Fill();
    }

    private void Fill()
    {
        if (center == null) return;

        // Get info
        //
        Rect rect = image.rectTransform.rect;
        Vector3 lossyScale = transform.lossyScale;
        Vector3 position = transform.position;

        // (Re)calculate
        //
        bool scaleChanged = false;
        bool positionChanged = false;
        // The interior is recomputed only on a rect change. A rect 200 wide with left and right
        // borders of 10 gives an interior 180 wide.
        if (this.rect != rect) // check rect is enough.
        {
            Rect centerRect = new Rect(rect);
            centerRect.xMin += border.x; //min x
            centerRect.xMax -= border.z; //max x
            centerRect.yMin += border.y; //min y
            centerRect.yMax -= border.w; //max y

            scaleChanged = (this.centerRect.width != centerRect.width || this.centerRect.height != centerRect.height);
            positionChanged = (this.centerRect.center != centerRect.center);

            this.centerRect = centerRect;
        }
        scaleChanged = scaleChanged || this.lossyScale != lossyScale;
        // A lossy scale change also moves the mesh, because TransformPoint below depends on this
        // object's scale.
        positionChanged = positionChanged || this.position != position || this.lossyScale != lossyScale;

        // Apply
        //
        if (scaleChanged)
        {
            Vector3 scale = Vector3.forward;
            // Converts the interior size to canvas-local units, then adds the extra size and
            // rounds. With width 180, lossyScale.x 0.01, canvas scale 0.01 and extra 3, scale.x
            // becomes 183.
            scale.x = centerRect.width * lossyScale.x / Global.canvas.transform.localScale.x;
            scale.y = centerRect.height * lossyScale.y / Global.canvas.transform.localScale.y;
            scale.x = Mathf.Round(scale.x + this.scaleOffset.x);
            scale.y = Mathf.Round(scale.y + this.scaleOffset.y);
            center.transform.localScale = scale;
        }

        if (positionChanged)
        {
            // The interior centre is in this object's local space; it goes to world space and then
            // to the canvas's local space before the offset is added.
            Vector3 localPosition = Global.canvas.transform.InverseTransformPoint(transform.TransformPoint(centerRect.center));
            center.transform.localPosition = localPosition + this.positionOffset;
        }

        // Cached for the change checks in the next Fill.
        this.lossyScale = lossyScale;
        this.position = position;
        this.rect = rect;
    }

    //实例化背景中间层
    private GameObject InstantiateCenter(FillCenterType type)
    {
        GameObject itemPrefab;
        if (!centerPrefabs.TryGetValue(type, out itemPrefab))
        {
            // Loads the prefab named after the enum value, e.g. "Prefabs/FillCenter/Color", once
            // per type.
            itemPrefab = Resources.Load<GameObject>("Prefabs/FillCenter/" + type);
            centerPrefabs[type] = itemPrefab;
        }
        return GameObject.Instantiate(itemPrefab);
    }

    public bool fillEnabled
    {
        get
        {
            return this.mFillEnabled;
        }
        set
        {
            mFillEnabled = value;
            // Before Awake has created the mesh, only the flag is stored.
            if (center != null && image != null)
            {
                image.fillCenter = !mFillEnabled;
                // The mesh shows only when this GameObject is itself active and filling is on.
                center.gameObject.SetActive(gameObject.activeSelf && mFillEnabled);
            }
        }
    }
}
