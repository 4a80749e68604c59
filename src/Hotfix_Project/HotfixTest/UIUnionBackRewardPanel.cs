/*
 * Fills a union reward popup from a JSON payload and forwards the confirm button to the union
 * manager's back-reward request. OnOpen casts its parameter to JsonData and hands it to
 * UpdateInfo, which compares each slot index with the payload's "level" and "dnLevel" counts to
 * set the covers, grey state and status text of each tier. UpdateInfo then builds three reward
 * rows from the arrays under "rewards". The close button only closes the window, and nothing here
 * reads the server's reply to the reward request.
 */
using System;
using UnityEngine;
using UnityEngine.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using XLua;
using LitJson;

using BaseData;

[Hotfix]
public class UIUnionBackRewardPanel : UIWin
{
    [SerializeField]
    public Button SureBtn;

    [SerializeField]
    public Button CloseBtn;

    /// <summary>
    /// 档次
    /// </summary>
    [SerializeField]
    public Image[] DaoGaoArray;

    /// <summary>
    /// 盖子
    /// </summary>
    [SerializeField]
    public Image[] GaiziArray;

    /// <summary>
    /// State images, one per tier; UpdateInfo greys them by index, and InitData gives each one
    /// NoSprite.
    /// </summary>
    [SerializeField]
    public Image[] StateArray;

    [SerializeField]
    public Sprite finishSprite;
    [SerializeField]
    public Sprite CanRewardPrite;
    [SerializeField]
    public Sprite NoSprite;
    [SerializeField]
    public Sprite MiSprite;

    [SerializeField]
    public GameObject[] RewardOnes;

    [SerializeField]
    public GameObject[] RewardTwos;

    [SerializeField]
    public GameObject[] RewardThrees;

    //当前的状态集合
    [SerializeField]
    public Text[] StarteTexts;

    /// <summary>
    /// Button listeners are added once per window instance here, not on every open, so repeated
    /// opens do not stack callbacks.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        SureBtn.onClick.AddListener(OnGetReward);

        CloseBtn.onClick.AddListener(OnCloseBtn);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // The cast throws if the caller passes anything other than a JsonData, including null.
        JsonData jsonData = (JsonData)openParams;

        UpdateInfo(jsonData);

        StopAllCoroutines();
    }

    private void OnGetReward()
    {
        GetReward();
    }

    private void GetReward()
    {
        // The count field is set before the request call on the shared UnionBack object, which
        // suggests GetBackReward reads it when it runs.
        CSharpSingleton<UnionManager>.Instance.UnionBack._GetBackRewardNum = 1;
        CSharpSingleton<UnionManager>.Instance.UnionBack.GetBackReward();
    }

    /// <summary>
    /// Puts every tier back to its closed look: tier images hidden, covers shown, state sprites set
    /// to NoSprite and all reward slots hidden.
    /// </summary>
    private void InitData()
    {
        for (int i = 0; i < DaoGaoArray.Length; i++)
        {
            DaoGaoArray[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < GaiziArray.Length; i++)
        {
            GaiziArray[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < StateArray.Length; i++)
        {
            StateArray[i].sprite = NoSprite;
        }

        for (int i = 0; i < RewardOnes.Length; i++)
        {
            RewardOnes[i].SetActive(false);
        }
        for (int i = 0; i < RewardTwos.Length; i++)
        {
            RewardTwos[i].SetActive(false);
        }
        for (int i = 0; i < RewardThrees.Length; i++)
        {
            RewardThrees[i].SetActive(false);
        }
    }

    private void UpdateInfo(JsonData json)
    {
        // dnLevel is the number of tiers shown open; level is the number treated as finished. Both
        // come from JsonUtils.GetInt.
        int dnLevel = JsonUtils.GetInt(json, "dnLevel");
        int level = JsonUtils.GetInt(json, "level");
        for (int i = 0; i < DaoGaoArray.Length; i++)
        {
            // Tier image and cover are exact complements: with dnLevel 2, slots 0 and 1 show the
            // tier image and slots 2 and up show the cover.
            DaoGaoArray[i].gameObject.SetActive(i < dnLevel);
        }
        for (int i = 0; i < GaiziArray.Length; i++)
        {
            GaiziArray[i].gameObject.SetActive(i >= dnLevel);
        }

        for (int i = 0; i < StateArray.Length; i++)
        {
            // Grey is applied when i is below either level or dnLevel. Only slots at or above the
            // larger of the two stay in colour.
            if (i < level)
            {
                Utils.SetGreyStatusRecursively(StateArray[i].gameObject, true);
            }
            else if (i < dnLevel)
            {
                Utils.SetGreyStatusRecursively(StateArray[i].gameObject, true);
            }
            else
            {
                Utils.SetGreyStatusRecursively(StateArray[i].gameObject, false);
            }
        }
        for (int i = 0; i < StarteTexts.Length; i++)
        {
            // Text is chosen by priority, finished before claimable. With level 1 and dnLevel 2,
            // slot 0 reads finish, slot 1 reads canreward, and slot 2 reads nofinish.
            if (i < level)
            {
                StarteTexts[i].text = Language.GetText("ui.union.backreward.finish");
            }
            else if (i < dnLevel)
            {
                StarteTexts[i].text = Language.GetText("ui.union.backreward.canreward");
            }
            else
            {
                StarteTexts[i].text = Language.GetText("ui.union.backreward.nofinish");
            }
        }

        // Rewards are keyed by the strings "1", "2" and "3", one array per row. Each array element
        // is turned into a string and used as the lookup key for the icon.
        JsonData reward = JsonUtils.GetJson(json, "rewards");
        JsonData[] reward1 = JsonUtils.GetArray(reward, "1");
        JsonData[] reward2 = JsonUtils.GetArray(reward, "2");
        JsonData[] reward3 = JsonUtils.GetArray(reward, "3");
        //按等级发奖
        for (int i = 0; i < RewardOnes.Length; i++)
        {
            // Slots past the end of the array are hidden, so a row with 5 slots and 2 rewards
            // shows slots 0 and 1 only.
            if (i < reward1.Length)
            {
                RewardOnes[i].SetActive(true);
                // Each slot prefab must have a child at "GameObject/Icon" with an Image, or Find
                // returns null and the call throws.
                var icon = RewardOnes[i].transform.Find("GameObject/Icon").gameObject.GetComponent<Image>();
                icon.sprite = Global.userData.GetUserPropertyData(JsonUtils.ToString(reward1[i])).IconSprite;
                icon.SetNativeSize();
            }
            else
            {
                RewardOnes[i].SetActive(false);
            }
        }
        for (int i = 0; i < RewardTwos.Length; i++)
        {
            if (i < reward2.Length)
            {
                RewardTwos[i].SetActive(true);

                var icon = RewardTwos[i].transform.Find("GameObject/Icon").gameObject.GetComponent<Image>();
                icon.sprite = Global.userData.GetUserPropertyData(JsonUtils.ToString(reward2[i])).IconSprite;
                icon.SetNativeSize();
            }
            else
            {
                RewardTwos[i].SetActive(false);
            }
        }
        for (int i = 0; i < RewardThrees.Length; i++)
        {
            if (i < reward3.Length)
            {
                RewardThrees[i].SetActive(true);
                var icon = RewardThrees[i].transform.Find("GameObject/Icon").gameObject.GetComponent<Image>();
                string rewardType = JsonUtils.ToString(reward3[i]);
                // Entries equal to "prop" skip the property lookup and use MiSprite at 1.5 scale.
                // Other entries use the user property icon at 0.7.
                if (rewardType.Equals("prop"))
                {
                    icon.sprite = MiSprite;
                    // Scale goes on the icon's parent and is set in both branches, so a reused
                    // slot never keeps the scale from an earlier open.
                    icon.transform.parent.localScale = Vector3.one * 1.5f;
                }
                else
                {
                    icon.sprite = Global.userData.GetUserPropertyData(JsonUtils.ToString(reward3[i])).IconSprite;
                    icon.transform.parent.localScale = Vector3.one * 0.7f;
                }
                icon.SetNativeSize();
            }
            else
            {
                RewardThrees[i].SetActive(false);
            }
        }
    }

    private void OnCloseBtn()
    {
        Close();
    }
}
