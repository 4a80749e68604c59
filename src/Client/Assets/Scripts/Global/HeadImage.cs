/*
 * Shows a player head on this object's Image, or its RawImage if there is no Image, from a head
 * id, a "head/N" path or an http(s) URL. Local heads come straight from Global.GetHead. Web URLs
 * go through the HeadImageDownload singleton, which calls OnDownload before a network fetch and
 * ImageLoadFinished once a texture is ready. The url property names the one request whose
 * completion callback is registered, so SetHead unregisters it before starting another.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[XLua.Hotfix]
public class HeadImage : MonoBehaviour
{
    public bool round = true;
    public bool doNotCache = false;
    /// <summary>
    /// Holds one pending callback, replaced by each SetHead and cleared after it fires once, so
    /// only the latest caller is notified.
    /// </summary>
    private UnityAction loadedCallBack;

    /// <summary>
    /// Sprite built here from a downloaded texture; this component owns it and destroys it in
    /// OnDestroy.
    /// </summary>
    private Sprite downloadSprite;
    public string url {get; private set;}

    /// <summary>
    /// Runs only when the downloader must go to the network, so a fixed built-in head shows,
    /// without the round material, until ImageLoadFinished replaces it.
    /// </summary>
    private void OnDownload()
    {
        if (image == null)
        {
            return;
        }
        if (round)
        {
            image.material = null;
        }
        image.sprite = Global.GetHead(27);
    }

    private void ImageLoadFinished(Texture2D tex)
    {
        // this == null catches a component that Unity destroyed while the download was pending.
        if (this == null || tex == null || image == null)
        {
            return;
        }

        var rectT = gameObject.GetComponent<RectTransform>();
        if (rectT == null)
        {
            Debug.LogError(string.Format("NullReference. rectT:{0}", rectT == null));
            return;
        }

        var rect = new Rect(0, 0, tex.width, tex.height);

        if (round && (!IsUsingRoundMaterial()))
        {
            image.material = Global.assets.headMat;
        }

        // Uses the whole texture and the RectTransform pivot, so a 128x128 texture becomes a
        // 128x128 sprite placed like the rect.
        downloadSprite = Sprite.Create(tex, rect, rectT.pivot);
        image.sprite = downloadSprite;

        if(loadedCallBack != null)
        {
            loadedCallBack();
            loadedCallBack = null;
        }
    }

    private Image _image;

    public Image image
    {
        get
        {
            if(_image == null && gameObject != null)
            {
                _image = gameObject.GetComponent<Image>();
            }

            return _image;
        }
    }

    public void SetHead(int HeadId, string Url, UnityAction cb = null)
    {
        // A positive id wins, so 5 becomes "head/5"; 0 or below keeps Url.
        Url = HeadId <= 0 ? Url : string.Concat("head/", HeadId);
        SetHead(Url, cb);
    }

    public void SetHead(string Url, UnityAction cb = null)
    {
        if(string.IsNullOrEmpty(Url))
        {
            Url = "head/30";
        }
        loadedCallBack = cb;
        
        var ima = transform.GetComponent<Image>();
        RawImage rimage = null;
        if (image == null)
        {
            rimage = transform.GetComponent<RawImage>();
        }

        if (ima != null)
        {
            ima.enabled = true;
        }
        else
        {
            rimage.enabled = true;
        }


        string urlStr = Url.ToLower();
        if (urlStr.StartsWith("http://") || urlStr.StartsWith("https://"))
        {
            // Drops the callback tied to the previous url before replacing it, so an earlier,
            // slower download cannot overwrite this head.
            HeadImageDownload.UnRegisterLoadedCallback(this.url, ImageLoadFinished);

            url = Url;
            HeadImageDownload.instance.GetImageFromUrl(url, doNotCache, OnDownload, ImageLoadFinished);
        }
        else
        {
            HeadImageDownload.UnRegisterLoadedCallback(this.url, ImageLoadFinished);

            url = Url;
            Sprite headSprite = null;
            bool isNotHeadAsset = false;

            if (urlStr.StartsWith("head/"))
            {
                // The text after the five-character "head/" prefix is parsed as the id, so
                // "head/12" gives 12.
                headSprite = Global.GetHead(int.Parse(url.Substring(5)));
            }
            else
            {
                isNotHeadAsset = true;
                headSprite = Global.GetHead(27);
            }

            if (headSprite != null)
            {
                if (round && ima != null)
                {
                    
                    //这里的逻辑是带lua执行的速度复现的，修改时需要先把Lua的加户逻辑搞清楚再修改。
                    if (!urlStr.StartsWith("head/"))
                    {
                        if (!IsUsingRoundMaterial() && !isNotHeadAsset)
                        {
                            ima.material = Global.assets.headMat;
                        }
                        else
                        {
                            ima.material = null;
                        }
                    }
                    else
                    {
                        if(ima.material.ToString().Contains("Head"))
                            ima.material = null;
                    }
                }

                if(ima != null)
                    ima.sprite = headSprite;
                else
                    rimage.texture = headSprite.texture;

                if(loadedCallBack != null)
                {
                    loadedCallBack();
                    loadedCallBack = null;
                }
            }
        }
    }

    private bool IsUsingRoundMaterial()
    {
        return image.material.ToString().Contains("Head");
    }

    void OnDestroy()
    {
        // Unregisters so the downloader never calls back into a destroyed component; only the
        // sprite is destroyed, since its texture may still sit in the downloader's memory cache.
        HeadImageDownload.UnRegisterLoadedCallback(this.url, ImageLoadFinished);

        if (downloadSprite != null)
        {
            Destroy(downloadSprite);
        }
    }
}
