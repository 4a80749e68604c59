/*
 * Holds what a guide needs to highlight one object: its transform, its RectTransform if it is one
 * (otherwise null), a scale, a screen offset and whether the mask shows its shape. The
 * constructors fill these either from a config item or from direct values.
 */
using UnityEngine;

public class GuideTarget {
  public Transform transform;
  public RectTransform rectTransform;
  public Vector2 scale = Vector2.one;
  public Canvas canvas;
  public Vector2 screenOffset;
  public TargetConfigItem configItem;
  public bool maskImageType = true;     //目标是否需要展示形状

  public GuideTarget(Transform transform, TargetConfigItem item) {
    this.transform = transform;
    this.rectTransform = transform as RectTransform;
    this.scale = new Vector2(item.ScaleX, item.ScaleY);
    this.screenOffset = new Vector2(item.OffsetX, item.OffsetY);
    this.maskImageType = item.MaskImageType;
    this.configItem = item;
  }

  /// <summary>
  /// The offset stays zero, maskImageType stays true and configItem stays null.
  /// </summary>
  public GuideTarget(Transform transform, Vector2 scale) {
    this.transform = transform;
    this.rectTransform = transform as RectTransform;
    this.scale = scale;
  }

  public GuideTarget(Transform transform, Vector2 scale, Vector2 offset, bool imageType = true) {
    this.transform = transform;
    this.rectTransform = transform as RectTransform;
    this.scale = scale;
    this.screenOffset = offset;
    this.maskImageType = imageType;
  }
}
