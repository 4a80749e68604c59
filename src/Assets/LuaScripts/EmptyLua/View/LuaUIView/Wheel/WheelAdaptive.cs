/*
 * On Awake, places this object once at one of two serialized local positions, chosen by the
 * screen's height-to-width ratio.
 */
using UnityEngine;

public class WheelAdaptive : MonoBehaviour {
  [SerializeField]
  private Vector3 _localPositionOnDesignResolution = Vector3.zero;

  [SerializeField]
  private Vector3 _localPositionOnLongScreen = new Vector3(0f, 0.07f, 0.7f);

  private void Awake() {
    Adaptive();
  }

  // 调整Wheel在不同设备下的高度, 使UI和转盘不重叠 (刘海屏默认长宽比为 20/9 = 2.2222)
  private void Adaptive() {
    var resolution = Utils.GetResolution();
    float ratio = resolution.y / resolution.x;

    // For example, y=2340 and x=1080 gives about 2.17, which selects the long-screen position.
    if (ratio >= 2f) {
      transform.localPosition = _localPositionOnLongScreen;
    } else {
      transform.localPosition = _localPositionOnDesignResolution;
    }
  }
}
