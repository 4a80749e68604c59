/*
 * Puts a head image into a Spine skeleton slot, either a built-in head chosen by id or an image
 * downloaded from a url. Downloaded images go through Attach with the mask shader and mask
 * texture; built-in heads go through without them. The download callback is unregistered when
 * switching to a built-in head and on destroy, so a late image cannot overwrite the slot.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;

public class RoundHeadAttacher : MonoBehaviour
{
    public Texture mask;
    public Shader maskShader;

    [SpineSlot("", "", false)]
    public string slot;

    private string url;

	public void Attach(Sprite sprite, bool needMask)
    {
        var spine = GetComponent<SkeletonAnimation>();
        var loader = new SpriteAttachmentLoader(sprite, needMask ? maskShader : Shader.Find("Sprites/Default"));
        var attachment = loader.NewRegionAttachment(null, sprite.name, string.Empty);

        if (needMask)
        {
            Texture2D src = sprite.texture;
            // A masked texture outside 98 to 110 pixels wide is scaled by 103/width, so a
            // 206-pixel texture gets 0.5. A 100-pixel texture keeps scale 1.
            if (src.width > 110 || src.width < 98)
            {
                float scale = 103f / src.width;
                attachment.ScaleX = scale;
                attachment.ScaleY = scale;
                attachment.UpdateOffset();
            }
        }

        var tagRegion = attachment.RendererObject as AtlasRegion;
        var mat = tagRegion.page.rendererObject as Material;
        if(needMask)
            mat.SetTexture("_Mask", mask);

        spine.skeleton.FindSlot(slot).Attachment = attachment;
        loader = null;
        attachment = null;
    }

    public void SetHead(int headId, string url)
    {
        if (headId > 0)
        {
            // Removes the callback for the previous url so that download cannot replace this head.
            HeadImageDownload.UnRegisterLoadedCallback(this.url, OnHeadLoaded);
            Attach(Global.GetHead(headId), false);
        }
        else
        {
            this.url = url;
            HeadImageDownload.UnRegisterLoadedCallback(url, OnHeadLoaded);
            HeadImageDownload.instance.GetImageFromUrl(url, false, OnStartLoad, OnHeadLoaded);
        }
    }

    void OnDestroy()
    {
        HeadImageDownload.UnRegisterLoadedCallback(url, OnHeadLoaded);
    }


    private void OnDisable()
    {
        // Empties the loader's static atlas table, which every SpriteAttachmentLoader user shares.
        SpineUtils.ClearAttachmentCache();
    }

    void OnStartLoad()
    {
        Attach(Global.GetHead(27), false);
    }

    void OnHeadLoaded(Texture2D texture)
    {
        // A failed download leaves the head that is already attached.
        if (texture == null)
        {
            return;
        }

        Rect rect = new Rect(0, 0, texture.width, texture.height);
        Sprite sprite = Sprite.Create(texture, rect, Vector2.one * 0.5f);
        Attach(sprite, true);
    }
}
