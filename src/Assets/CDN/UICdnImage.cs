/*
 * Shows a UI Image whose sprite is downloaded over HTTP, either from a path appended to
 * Global.CdnUrl or from a raw URL. Awake and every change of url start the LoadImage coroutine,
 * which downloads the texture, waits for it, and then shows the new sprite or keeps the image
 * hidden when no texture arrives. Several loads can be in flight at once; each one checks when it
 * finishes that its URL is still the current one, so only the latest load sets the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 需要从CDN或其他网络来源下载图片的UIImage
/// </summary>
public class UICdnImage : MonoBehaviour {

    [SerializeField]
    private string _urlPath;
    /// <summary>
    /// The Image on this same GameObject; LoadImage stops at once while it is null.
    /// </summary>
    private Image _image;
    /// <summary>
    /// Read at the start of each load, so changing it affects only later loads; setting it does not
    /// start a reload by itself.
    /// </summary>
    private bool _loadByRawUrl;

    [SerializeField] private bool _showLoading = true;
    
	// Use this for initialization
	void Awake () {
	    _image = GetComponent<Image>();
        // The image stays hidden until a download succeeds.
        _image.gameObject.SetActive(false);
        CoroutineProxy.Start(LoadImage(_urlPath));
	}

    public string url
    {
        get
        {
            return _urlPath;
        }
        set
        {
            // * URL 变化则重新加载图片
            if (_urlPath != value)
            {
                _urlPath = value;
                // Setting the same URL again starts nothing; a new URL starts a second load
                // without stopping the earlier one, which Step3 later discards.
                CoroutineProxy.Start(LoadImage(_urlPath));
            }
        }
    }

    /// <summary>
    /// 使用原始的Url在网上加载图片, 而不是依照分区规则加载Url
    /// </summary>
    public bool LoadByRawUrl
    {
        get
        {
            return _loadByRawUrl;
        }
        set
        {
            _loadByRawUrl = value;
        }
    }

    /// <summary>
    /// 从CDN加载图片资源
    /// </summary>
    IEnumerator LoadImage(string imageUrl)
    {
        if (_image == null)
            yield break;
        if (string.IsNullOrEmpty(imageUrl))
        {
            // A null or empty URL hides the image and downloads nothing.
            _image.gameObject.SetActive(false);
            yield break;
        }

        // * Step1. 通过CDN或其他http接口下载图片
        bool downloadComplete = false;
        Texture2D resultTex = null;
        string realUrl;
        if (_loadByRawUrl)
        {
            // 不使用CDN加载
            realUrl = imageUrl;
        }
        else
        {
            // 使用CDN加载
            realUrl = Global.CdnUrl + imageUrl;
        }
        // The callback may pass a null texture; the flag is set either way, so the wait loop below
        // can end.
        DownloadHelper.Instance.DownloadTexture(realUrl, (tex) =>
        {
            downloadComplete = true;
            resultTex = tex;
        }, timeout: 10);

        // * 可以选择是否通过一个Loading锁住游戏, 对于图片这种不重要的加载需求而言, 不建议锁界面, 仅作保留
        if (_showLoading)
        {
            // The loading overlay polls the same flag as the wait loop and is released once the
            // download reports back.
            GameStateUtils.ActiveLoadingUntil(delegate
            {
                return downloadComplete;
            });
        }

        // * Step2. 等待下载完成
        while (!downloadComplete)
        {
            yield return null;
        }

        // * Step3. 防止下载过程中对象已被销毁
        if (!this || imageUrl != _urlPath)
            yield break;
        
        // * Step4. 设置图片
        if (resultTex != null)
        {
            // The sprite covers the whole texture with its pivot at the center.
            _image.sprite = Sprite.Create(resultTex, new Rect(0, 0, resultTex.width, resultTex.height), new Vector2(0.5f, 0.5f));
            _image.gameObject.SetActive(true);
        }
        else
        {
            _image.gameObject.SetActive(false);
        }
    }
}
