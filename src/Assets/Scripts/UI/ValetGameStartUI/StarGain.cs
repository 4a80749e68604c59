/*
 * Flies a star on each "StarFly" event from a prefab loaded on first use, parents it under the
 * world canvas, awaits its flight, then triggers the "rotate" animation. While any star is active,
 * Update projects this object's UI position into the 3D camera's world and publishes it in the
 * static worldPosition.
 */
#pragma warning disable 1591
using System.Collections;
using UnityEngine;

public class StarGain : MonoBehaviour {

   public static Vector3 worldPosition;

   public ParticleSystem effect;

   private GameAssetRequest request;

   private GameObject starPrefab;

   [SerializeField]
   private Animator aniController;

   void Awake() {
      EventCenter.AddListener("StarFly", OnFly);
      StarFly.activeCount = 0;
   }

   void Update() {
      if (StarFly.activeCount > 0) {
         // 把星星拉到世界坐标点，再变换到3D世界的坐标点
         Vector3 uiPos = Global.uiCamera.WorldToScreenPoint(transform.position);
         // ScreenToWorldPoint takes z as the distance in front of the 3D camera.
         uiPos.z = 7;
         worldPosition = Global.Camera.CameraComponent.ScreenToWorldPoint(uiPos);
      }
   }

   void OnDestroy() {
      EventCenter.RemoveListener("StarFly", OnFly);
      if (request != null) {
         request.Unload();
      }
      starPrefab = null;
   }

   void OnFly(object args) {
      CoroutineProxy.Start(Fly((Vector3)args));
   }

   private IEnumerator Fly(Vector3 startPosition) {
      if (starPrefab == null) {
         request = GameAssets.LoadAsync<GameObject>("Island/StarFly");
         yield return request;
         starPrefab = request.asset as GameObject;
      }

      var temp = GameObject.Instantiate<GameObject>(starPrefab);
      var star = temp.GetComponent<StarFly>();
      // Passing false keeps the prefab's local transform values under the new parent instead of
      // preserving its world position.
      star.transform.SetParent(Global.canvas.World.transform, false);
      yield return star.Fly(startPosition);
      // 播完特效
      this.aniController.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("rotate"));
   }
}
#pragma warning restore 1591
