/*
 * Animates the displayed money toward a target value. A MoneyChanged event sets the target and a
 * per-step delta, and Update applies that step every third frame, snapping to the target once it
 * is within one step. Enabling and GameStart jump straight to the stored money. The money property
 * rewrites the label only when the value really changes.
 */
#pragma warning disable 1591
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MainUIMoney : MonoBehaviour {

   private const int maxFrameCount = 15;

   public Text text;
   public Animator animator;

   private long mMoney;
   private long goalMoney;
   private long delta;
   private StringBuilder _strBuilder;

   public MainUIMoney() {
      _strBuilder = new StringBuilder(64);
   }

   private void Awake() {
      EventCenter.AddListener("GameStart", OnGameStart);
      EventCenter.AddListener("MoneyChanged", OnMoneyChanged);
   }

   private void Update() {

      if (delta != 0 && Time.frameCount % 3 == 0) {

         // Snapping when the remaining gap is no larger than one step stops the last step from
         // overshooting.
         if (Mathf.Abs(money - goalMoney) <= Mathf.Abs(delta)) {
            delta = 0;
            animator.enabled = false;
            money = goalMoney;
         }
         else {
            money += delta;
         }
      }
   }

   private void OnEnable() {
      delta = 0;
      animator.enabled = false;
      money = goalMoney = Global.userData.Money.Value;
   }

   private void OnDestroy() {
      EventCenter.RemoveListener("GameStart", OnGameStart);
      EventCenter.RemoveListener("MoneyChanged", OnMoneyChanged);
   }

   private void OnGameStart(object args) {
      animator.enabled = false;
      money = goalMoney = Global.userData.Money.Value;
   }

   private void OnMoneyChanged(object args) {

      goalMoney = (long)args;
      // Integer division truncates toward zero and the remainder step rounds to hundreds: 1000 to
      // 5000 gives 4000/15 = 266, then 200; falling by 4000 gives -200. Any change under 1500
      // yields 0 and is applied at once.
      delta = (goalMoney - money) / maxFrameCount;
      delta -= (delta % 100);

      animator.enabled = delta != 0;

      if (delta == 0) {
         money = goalMoney;
      }
   }

   private long money {
      get { return mMoney; }
      set {
         if (mMoney == value) {
            return;
         }
         mMoney = value;
         this.text.text = Utils.FormatMoneyString(mMoney.ToString(), _strBuilder);
      }
   }
}
#pragma warning restore 1591
