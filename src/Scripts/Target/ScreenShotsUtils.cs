/*
 * Captures an image either from a camera, from the whole screen, or from the screen area covered
 * by a UI RectTransform, and returns it as JPEG bytes. Every capture follows the same path: read
 * pixels into an RGB24 Texture2D, resample it to a fixed width with ScaleTexture while keeping the
 * aspect ratio, encode it with GetTextureBytes, and destroy both textures. UISpaceToCamera and
 * UISpaceToScreen turn a RectTransform's local rect into the screen-pixel rect that ReadPixels
 * expects.
 */
using UnityEngine;
using UnityEngine.UI;



public class ScreenShotsUtils : MonoBehaviour {  
    /// <summary>
    /// Every capture is resampled to this width, and its height follows from the same ratio.
    /// </summary>
    private static int _shareImageSaveWidth = 640;
    private static int _encodeToJPGQuality = 100;

	public  static byte[] CaptureCameraPhoto(Camera mCamera, RectTransform imageRect) 
    {
        // The temporary texture is screen-sized, so the screen-space rect from UISpaceToCamera
        // addresses the same pixels inside it.
        RenderTexture tempTexture = RenderTexture.GetTemporary (Screen.width, Screen.height);
        mCamera.targetTexture = tempTexture;
        mCamera.Render();
        
        Rect rect = UISpaceToCamera(mCamera, imageRect);
        Texture2D text2d = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels reads from RenderTexture.active, so the render texture is made active only
        // for the read and the previous target is put back afterwards.
        RenderTexture prevActive = RenderTexture.active;
        RenderTexture.active = tempTexture;
        text2d.ReadPixels(rect, 0, 0);
        text2d.Apply();
        RenderTexture.active = prevActive;
        // For example, a 1280x720 capture gives a ratio of 2, so the scaled texture is 640x360.
        var ratio = text2d.width / (float)_shareImageSaveWidth;
        Texture2D scaled = ScaleTexture(text2d, _shareImageSaveWidth,
             (int)((float)text2d.height/ ratio));
        Destroy(text2d);
        // The camera is unhooked before the temporary texture is released so it stops rendering
        // into it.
        mCamera.targetTexture = null;
        RenderTexture.ReleaseTemporary(tempTexture);
        byte[] bytes = GetTextureBytes(scaled);
        Destroy(scaled);
        return bytes;
    }

    private static byte[] GetTextureBytes(Texture2D texture2d)
    {
        return texture2d.EncodeToJPG(_encodeToJPGQuality);
    }


    /// <summary>
    /// Each target pixel samples the source bilinearly at normalized coordinates j/width and
    /// i/height, which run from 0 to just under 1. This works for both upscaling and downscaling,
    /// but it calls SetPixel once per pixel.
    /// </summary>
    private static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);   
            }
        }
        
        result.Apply();
        return result;
    }


    /// <summary>
    /// Reads the whole area returned by Utils.GetResolution; the 0 and 1 multipliers make the rect
    /// start at the origin and span the full resolution.
    /// </summary>
    public static byte[] CaptureScreenshot() 
    {
		var resolution = Utils.GetResolution();
        Rect rect = new Rect(resolution.x * 0f, resolution.y * 0f,
		                     resolution.x * 1f, resolution.y * 1f);
        Texture2D text2d = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        text2d.ReadPixels(rect, 0, 0);
        text2d.Apply();
        var ratio = text2d.width / (float)_shareImageSaveWidth;
        Texture2D scaled = ScaleTexture(text2d, _shareImageSaveWidth,
            (int)((float)text2d.height / ratio));
        Destroy(text2d);
        byte[] bytes = GetTextureBytes(scaled);
        Destroy(scaled);
        return bytes;
    }

    /// <summary>
    /// Gets the region from UIUtils.UISpaceToScreen rather than from this class's method of the
    /// same name.
    /// </summary>
    public static byte[] Capture(RectTransform imageRect)
    {
        var rect = UIUtils.UISpaceToScreen(imageRect);
       
        Debug.Log(string.Format("rect={0}", rect.ToString()));

        Texture2D text2d = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
       
        // The false argument skips recalculating mipmaps for the read.
        text2d.ReadPixels(rect, 0, 0, false);
        text2d.Apply();
        var resizeRatio = text2d.width / (float)_shareImageSaveWidth;
        Debug.Log(string.Format("_shareImageSaveWidth={0}, resizeRatio={1}", _shareImageSaveWidth, resizeRatio));
        Texture2D scaled = ScaleTexture(text2d, _shareImageSaveWidth,
            (int)((float)text2d.height / resizeRatio));        
  
        Destroy(text2d);
        byte[] bytes = GetTextureBytes(scaled);
        Destroy(scaled);
        return bytes;
    }

    /// <summary>
    /// Transforms the rect's bottom-left and top-right corners to world space and then to screen
    /// pixels; taking min and max per axis keeps width and height positive even if the projection
    /// flips an axis.
    /// </summary>
    public static Rect UISpaceToCamera(Camera camera, RectTransform target)
    {
        Rect rect = new Rect();
        Rect r = target.rect;
        var min = new Vector3(r.xMin, r.yMin, 0);
        var max = new Vector3(r.xMax, r.yMax, 0);
        var screenMin = camera.WorldToScreenPoint(target.TransformPoint(min));
        var screenMax = camera.WorldToScreenPoint(target.TransformPoint(max));
        rect.xMin = Mathf.Min(screenMin.x, screenMax.x);
        rect.xMax = Mathf.Max(screenMin.x, screenMax.x);
        rect.yMin = Mathf.Min(screenMin.y, screenMax.y);
        rect.yMax = Mathf.Max(screenMin.y, screenMax.y);
        return rect;
    }

    /// <summary>
    /// 将UI空间坐标转为屏幕空间坐标
    /// </summary>
    public static Rect UISpaceToScreen(RectTransform target)
    {
        Rect rect = new Rect();
        Rect r = target.rect;        
        var min = new Vector3(r.xMin, r.yMin, 0);
        var max = new Vector3(r.xMax, r.yMax, 0);
        // Uses the shared Global.uiCamera instead of a camera parameter, and otherwise computes
        // the rect like UISpaceToCamera.
        var screenMin = Global.uiCamera.WorldToScreenPoint(target.TransformPoint(min));
        var screenMax = Global.uiCamera.WorldToScreenPoint(target.TransformPoint(max));
        rect.xMin = Mathf.Min(screenMin.x, screenMax.x);
        rect.xMax = Mathf.Max(screenMin.x, screenMax.x);
        rect.yMin = Mathf.Min(screenMin.y, screenMax.y);
        rect.yMax = Mathf.Max(screenMin.y, screenMax.y);
        return rect;
    }   
}
