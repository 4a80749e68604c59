/*
 * On start, if the Image's sprite has an alpha split texture and there is a rendering material,
 * that material gets the "UI/Default" shader and its "_AlphaTex" cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SetAlphaTexture : MonoBehaviour
{
    void Start()
    {
        Image image = GetComponent<Image>();
        if (image.sprite != null && image.sprite.associatedAlphaSplitTexture != null && image.materialForRendering != null)
        {
            //使用默认材质和带AlphaTexture的图片
            image.materialForRendering.shader = Shader.Find("UI/Default");
            image.materialForRendering.SetTexture("_AlphaTex", null);
        }
    }
}
