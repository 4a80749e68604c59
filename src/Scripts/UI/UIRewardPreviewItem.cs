/*
 * Shows one reward as an icon plus an optional count, and hides itself for a null reward. The
 * sprite comes from the first matching special entry, drawn at native size, otherwise it is loaded
 * through PropertyUtils. The icon scale comes from the first matching special scale entry,
 * otherwise from _normalScale. On the first non-null reward, default scales for "piece" and
 * "skinBox" are appended to the special scale list unless the list already names them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardPreviewItem : MonoBehaviour {
    [SerializeField]
    protected Image _iconImage;
    [SerializeField]
    protected Text _numText;
    [SerializeField]
    protected string _numFormat = "x{0}";
    [SerializeField]
    private float _normalScale = 1f;
    [SerializeField]
    private List<SpecialSpriteInfo> _specialSpriteList = new List<SpecialSpriteInfo>();
    [SerializeField]
    private List<SpecialScaleInfo> _specialScaleList = new List<SpecialScaleInfo>();

    /// <summary>
    /// Makes SetupDefaultScale run once per instance, on the first non-null reward, since it
    /// appends to the serialized list.
    /// </summary>
    private bool _isFirstShow = true;

    [Serializable]
    public class SpecialSpriteInfo {
        public string propertyName;
        public Sprite sprite;
    }

    [Serializable]
    public class SpecialScaleInfo {
        public string propertyName;
        public float scale;

        public SpecialScaleInfo(string name, float iconScale) {
            this.propertyName = name;
            this.scale = iconScale;
        }
    }

    public void HideItem() {
        gameObject.SetActive(false);
    }

    public virtual void SetItem(RewardDetailData reward) {
        if (reward == null) {
            gameObject.SetActive(false);
            return;
        }

        if (_isFirstShow) {
            SetupDefaultScale();
            _isFirstShow = false;
        }

        // Activation must come before SetIconSprite, because the icon load runs as a coroutine on
        // this component and Unity only starts coroutines on active objects.
        gameObject.SetActive(true);

        if (null != _numText) {
            PropertyUtils.SetRewardNumText(_numText, reward, _numFormat);
        }

        SetIconSprite(reward);
        SetScale(reward.propertyKey);
    }

    private void SetScale(string propertyName) {
        // First match wins; entries appended by SetupDefaultScale sit after the configured ones.
        for (int i = 0, count = _specialScaleList.Count; i < count; i++) {
            if (_specialScaleList[i].propertyName.Equals(propertyName)) {
                _iconImage.transform.localScale = Vector3.one * _specialScaleList[i].scale;
                return;
            }
        }

        // Property names with no special entry use the plain normal scale.
        _iconImage.transform.localScale = Vector3.one * _normalScale;
    }

    private void SetIconSprite(RewardDetailData reward) {
        _iconImage.gameObject.SetActive(true);

        for (int i = 0, count = _specialSpriteList.Count; i < count; i++) {
            if (_specialSpriteList[i].propertyName.Equals(reward.propertyKey)) {
                _iconImage.sprite = _specialSpriteList[i].sprite;
                // Native size sets the rect; the scale chosen in SetScale is applied on top of it
                // through localScale.
                _iconImage.SetNativeSize();
                return;
            }
        }

        // Without a special sprite the icon is filled asynchronously, so it may appear a few
        // frames later.
        StartCoroutine(PropertyUtils.SetRewardIcon(_iconImage, reward));
    }

    private void SetupDefaultScale() {
        // Default multipliers, later multiplied by _normalScale: with _normalScale 1.5 and an
        // empty list, piece becomes 1.05 and skinBox 3.
        Dictionary<string, float> defaultScaleMap = new Dictionary<string, float>();
        defaultScaleMap.Add("piece", 0.7f);
        defaultScaleMap.Add("skinBox", 2f);

        for (int i = 0, count = _specialScaleList.Count; i < count; i++) {
            // 若设置了特殊图标大小，则覆盖默认配置大小
            if (defaultScaleMap.ContainsKey(_specialScaleList[i].propertyName)) {
                // A configured entry for the same name keeps its own scale, e.g. a list with
                // "piece" at 0.9 leaves only skinBox to be added.
                defaultScaleMap.Remove(_specialScaleList[i].propertyName);
            }
        }

        foreach (var pair in defaultScaleMap) {
            _specialScaleList.Add(new SpecialScaleInfo(pair.Key, _normalScale * pair.Value));
        }
    }
}
