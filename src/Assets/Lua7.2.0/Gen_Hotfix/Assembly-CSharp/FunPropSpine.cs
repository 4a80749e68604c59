/*
 * Plays a named full-screen Spine effect on the popup canvas and fades a dark backdrop in and out
 * around it. The Instance property creates a "FunPropSpine" node under Global.canvas.Popup on
 * first use. Play builds a config from the format name and waits for DynamicSpine.PlayWithParent
 * to finish on that node. The config's play callback plays a sound and fades the backdrop to 0.8
 * alpha. On finish the backdrop fades to 0 and the node is destroyed, so a later Play creates a
 * fresh node, because Unity's == null is true for a destroyed object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FunPropSpine : MonoBehaviour
{
    private static FunPropSpine mInstance;

    private static FunPropSpine Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = CreateSpineNode().AddComponent<FunPropSpine>();
            return mInstance;
        }
    }

    private static string SpineMatPath()
    {
        // {0} is filled with the format name, so format "X" gives "FunPropSpine/X/X_Material".
        return "FunPropSpine/{0}/{0}_Material";
    }

    private static string SpineSkelDataPath()
    {
        return "FunPropSpine/{0}/{0}_SkeletonData";
    }

    public static IEnumerator Play(string format, bool autoDestroy = false)
    {
        yield return DynamicSpine.PlayWithParent(Instance.gameObject, Instance.GetConfig(format), autoDestroy);
        // Runs only after PlayWithParent's enumerator has completed, so the fade-out and Destroy
        // follow the animation.
        Instance.OnFinish();
    }

    private DynamicSpineConfig GetConfig(string format)
    {
        var config = new DynamicSpineConfig(string.Format(FunPropSpine.SpineMatPath(), format),
            string.Format(FunPropSpine.SpineSkelDataPath(), format), format, false);
        // The sound and backdrop start when DynamicSpine reports that playback began, not when the
        // config is built.
        config.SetOnPlayCallback(() => OnPlay(format));
        return config;
    }

    private void OnPlay(string format)
    {
        AudioPlayer.Play($"FunProp_{format}_Effect.mp3");
        CreateBlackMask().DOFade(0.8f, 0.3f);
    }

    private void OnFinish()
    {
        // Destroy runs in the tween's OnComplete, so the node stays alive for the whole 0.3 s
        // fade-out.
        CreateBlackMask().DOFade(0, 0.3f).OnComplete(() => Destroy(gameObject));
    }

    private static GameObject CreateSpineNode()
    {
        var spineNode = new GameObject("FunPropSpine");
        spineNode.transform.SetParent(Global.canvas.Popup.transform, false);

        return spineNode;
    }

    private Image CreateBlackMask()
    {
        // Reuses any Image already under the node, including inactive ones, so OnPlay and OnFinish
        // fade the same mask.
        var image = gameObject.GetComponentInChildren<Image>(true);
        if (image == null)
        {
            image = new GameObject("mask").AddComponent<Image>();
            image.transform.SetParent(transform, false);
            // As first sibling it renders behind the Spine content added to the same node.
            image.transform.SetAsFirstSibling();
            // Starts transparent so the DOFade calls control its alpha.
            image.color = Color.clear;
            image.rectTransform.sizeDelta = Utils.GetResolution();
        }

        return image;
    }
}
