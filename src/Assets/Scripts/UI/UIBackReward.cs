/*
 * Shows a popup listing the rewards in a JSON payload, loading its prefab only once and reusing
 * that one instance through the static _callBack. Show waits for the load, stores the payload and
 * runs ShowPanel through a GameTask. ShowPanel fills the item slots and title, announces the
 * window with Collect bound as its close action, and plays the popup. Collect posts a request; on
 * success it hides the panel and completes the task once the reward display finishes.
 */
#pragma warning disable 1591
using System.Collections;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System;

public class UIBackReward : MonoBehaviour {

   private static GameAssetRequest _request;
   private static UIBackReward _callBack;

   [SerializeField]
   private Spine.Unity.SkeletonGraphic spine;
   [SerializeField]
   private Popup popUp;
   [SerializeField]
   private GameObject[] items;
   [SerializeField]
   private Text title;

   private JsonData _reward;
   private GameTask _task;

   public static IEnumerator Show(JsonData json) {

      yield return Instantiate();
      // 访问成功的时候为了防止频繁点击或多个请求，加入一个GameTask
      _callBack._reward = json;
      // The task is created once per instance and reused by later Show calls; its Complete is
      // reached only from the collect callback.
      _callBack._task = _callBack._task ?? new GameTask(_callBack.ShowPanel, 100);
      _callBack._task.Invoke();
   }

   private static IEnumerator Instantiate() {
      // 优先控制初始化的时候输入被禁用
      if (_callBack == null) {
         _request = GameAssets.LoadAsync<GameObject>("BackReward/UI_BackReward");
         // Input stays blocked until the prefab request finishes, so nothing can be clicked while
         // _callBack is still null.
         yield return GameStateUtils.DisableInputUntil(_request);
         _callBack = UnityEngine.Object.Instantiate<GameObject>(_request.asset as GameObject).GetComponent<UIBackReward>();
      }
   }

   private void ShowPanel() {
      SetItems();
      SetText();
      BackInfo backInfo = new BackInfo(_callBack.name);
      backInfo.close = new UnityEngine.Events.UnityAction(_callBack.OnBtnCollectClick);
      EventCenter.Invoke("WindowChange", backInfo);
      CoroutineProxy.Start(popUp.Show());
   }

   private void SetItems() {
      // Every slot is hidden first so slots left on from a previous, larger reward do not stay
      // visible.
      for (int index = 0, count = items.Length; index < count; index++) {
         items[index].SetActive(false);
      }
      // The index passed to the callback selects the slot, so a reward with more entries than
      // items would go past the array.
      new RewardData(JsonUtils.GetJson(_reward, "reward")).ShowReward((index, reward) => {
         items[index].gameObject.SetActive(true);
         items[index].GetComponentInChildren<ShopIconWrapper>().SetIcon(reward.specialImg);
         PropertyUtils.SetRewardNumText(items[index].GetComponentInChildren<Text>(), reward, "x{0}");
      });
   }

   private void SetText() {
      string text = JsonUtils.GetString(_reward, "words", string.Empty);
      // The server "words" text, or the localized title, is used as a format string whose {0} gets
      // the player's shortened nick.
      if (string.IsNullOrEmpty(text)) {
         text = Language.GetText("UI.BackReward.title");
      }
      title.text = string.Format(text, Global.userData.nick.ShortenNick(5));
   }

   private IEnumerator ShowSpine() {
      yield return spine.WaitForCompletion();
      spine.ChangeAnimation("loop");
   }

   private void Hide() {
      BackInfo backInfo = new BackInfo(name);
      EventCenter.Invoke("CloseWindow", backInfo);
      CoroutineProxy.Start(popUp.Hide());
   }

   private void OnDestroy() {
      if (_request != null) {
         _request.Unload();
      }
   }

   public void OnBtnCollectClick() {
      HTTP.Submit("reward/action/", null, (json, protoData) => {
         // On any non-zero result the panel stays open and the task is not completed.
         if (JsonUtils.GetRequestRet(json) == 0) {
            Hide();
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).SetCompleteCallback(_task.Complete).Display();
         }
      });
   }
}
#pragma warning restore 1591
