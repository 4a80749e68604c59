/*
 * Adds this object as a guide target in GuideMgr while it is enabled, and removes it when it is
 * disabled.
 */
using UnityEngine;

public class GuideTargetRegister : MonoBehaviour {
  public Transform trans;
  public GuideTargetID targetid;
  public GuideTargetType targetType;

  public GuideTargetRegister()
    : base() {
  }

  private void Awake() {
    this.trans = this.transform;
  }

  private void OnEnable() {
    GuideMgr.Instance.RegisterTarget(this);
  }

  private void OnDisable() {
    GuideMgr.Instance.RemoveRegisterTarget(this);
  }
}
