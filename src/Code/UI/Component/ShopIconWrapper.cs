/*
 * Shows a shop reward icon in one of two ways. Ids starting with "pet" show a sprite on a child
 * Image that bobs up and down. Other ids show a Spine animation on a SkeletonGraphic added to this
 * object. SetIcon ignores empty or unchanged ids. The Spine path releases earlier asset requests,
 * loads skeleton data and a material asynchronously, and plays the animation named by the id. Held
 * requests are unloaded on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ShopIconWrapper : MonoBehaviour
{
    /// <summary>
    /// Applied to localScale once, in Awake.
    /// </summary>
    [SerializeField]
    float scale = 1;

    string img = string.Empty;
    SkeletonGraphic _spine;
    Image _icon;
    RectTransform _iconRect;
    GameAssetRequest _requestAsset;
    GameAssetRequest _requestMaterial;

    void Awake()
    {
        transform.localScale = Vector3.one * scale;
        if (_spine == null)
        {
            _spine = gameObject.AddComponent<SkeletonGraphic>();
            _spine.UsePremultiplyVertexColors = true;
        }
        _spine.raycastTarget = false;

        var rect = _spine.rectTransform;
        rect.gameObject.layer = LayerMask.NameToLayer("UI");
    }

    void OnDestroy()
    {
        UnloadAsset();
    }

    void UnloadAsset()
    {
        if (_requestAsset != null)
            _requestAsset.Unload();
        if (_requestMaterial != null)
            _requestMaterial.Unload();
    }

    public void SetIcon(string img)
    {
        // img starts empty, so the first non-empty id always passes.
        if (string.IsNullOrEmpty(img) || this.img.Equals(img)) return;

        this.img = img;

        if (img.StartsWith("pet"))
        {
            SetPetPatchIcon();
        }
        else
        {
            CoroutineProxy.Start(SetSpine());
        }
    }

    void SetPetPatchIcon()
    {
        if (_spine != null)
            _spine.enabled = false;

        if (_icon == null)
        {
            _icon = new GameObject("icon").AddComponent<Image>();
            _iconRect = _icon.rectTransform;
            _iconRect.SetParent(transform, false);
            _iconRect.anchoredPosition = Vector2.zero;
            // The child is centered at 60% scale; SetNativeSize below sizes it to the sprite.
            _iconRect.localScale = Vector3.one * 0.6f;
        }

        _icon.enabled = true;
        _icon.sprite = Global.assets.rewardAssets.Get(img);
        _icon.SetNativeSize();
    }

    IEnumerator SetSpine()
    {
        if (_icon != null) _icon.enabled = false;

        // This creates the SkeletonGraphic if Awake has not run yet.
        if (_spine == null) Awake();

        _spine.enabled = false;
        // Earlier requests are released before new ones replace them.
        UnloadAsset();
        _requestAsset = GameAssets.LoadAsync<SkeletonDataAsset>(pathAsset);
        _requestMaterial = GameAssets.LoadAsync<Material>(pathMaterial);
        yield return _requestAsset;
        yield return _requestMaterial;

        _spine.skeletonDataAsset = _requestAsset.asset as SkeletonDataAsset;
        _spine.material = _requestMaterial.asset as Material;

        _spine.startingLoop = true;
        _spine.startingAnimation = img;

        // The graphic stays disabled until after Initialize and the end of the next frame.
        yield return null;
        _spine.Initialize(true);
        yield return new WaitForEndOfFrame();
        _spine.enabled = true;
    }

    string pathAsset
    {
        get
        {
            // Ids longer than one character that start with "2" use a per-id prop folder. Other
            // ids are parsed as integers, and the hundreds value picks the folder: "150" gives 1
            // (energy), "305" gives 3 (diamond), "9" gives 0 (the per-id money path).
            if (img.Length > 1 && img.StartsWith("2"))
            {
                return string.Format("Common_Reward/Spine_PropIcon/{0}/{0}_SkeletonData", img);
            }

            switch (int.Parse(img) / 100)
            {
                case 3:
                    return string.Format("Common_Reward/Spine_DiamondIcon/spine_shopIcon_diamod_SkeletonData");
                case 1:
                    return string.Format("Common_Reward/Spine_EnergyIcon/spine_shopIcon_energy_SkeletonData");
                case 2:
                    return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_SkeletonData", img);
            }

            return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_SkeletonData", img);
        }
    }
    string pathMaterial
    {
        get
        {
            // This uses the same choice rules as pathAsset.
            if (img.Length > 1 && img.StartsWith("2"))
            {
                return string.Format("Common_Reward/Spine_PropIcon/{0}/{0}_Material", img);
            }

            switch (int.Parse(img) / 100)
            {
                case 3:
                    return string.Format("Common_Reward/Spine_DiamondIcon/spine_shopIcon_diamod_Material");
                case 1:
                    return string.Format("Common_Reward/Spine_EnergyIcon/spine_shopIcon_energy_Material");
                case 2:
                    return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_Material", img);
            }

            return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_Material", img);
        }
    }
    void Update()
    {
        if (_icon == null || !_icon.enabled) return;

        // (Time.time % 2) * PI runs from 0 to 2π every 2 seconds, so the icon moves between -2 and
        // +2 units vertically.
        _iconRect.anchoredPosition = new Vector2(0, Mathf.Sin(Time.time %2 * Mathf.PI) * 2);
    }
}
