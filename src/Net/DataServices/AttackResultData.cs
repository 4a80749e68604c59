/*
 * Parses a server attack-result JSON into fields, writes the outcome back into the attacked
 * island's data and derives how the result should be shown. The constructor reads every field
 * first, adjusts the defense type, parses an optional repair entry, and only then updates the
 * island and builds the cached confirm parameters. The defense properties classify defendType, and
 * DestroyShieldNum and GetEmojiStatus are built on top of them.
 */
using UnityEngine;
using System;
using LitJson;


public class AttackResultData : InteractResultDataBase, InteractResultService
{
	public int petMoney;//额外战利品：(+最高stoneEXT%*targetMoney)
	public int wantedMoney;//通辑（战力）奖励（通辑（战力）奖励%）+(堆）
	public int multiple;//多人攻击奖励倍数
	public string wantedSrcUid;//通辑UID
	
	public bool isRepair;//木材是否已经修复
	public StarFishRepair repairInfo;

	public float leftHp;
	
	public AttackDefendType defendType;//是否有护盾
	
	public int defenseCount;//还剩的护盾数
	
	public JsonData petJson;
	public int petId;

	public int destroyShieldNum; // 攻击了息壤并破坏的盾个数
	public int destroyShieldMoney; // 破坏盾获得的藤蔓数量

    public AttackResultData(JsonData json, InteractType type, IslandData islandData, int buildingIndex) : base(json, islandData, type, buildingIndex)
    {
        petMoney = JsonUtils.GetInt(json, "extReward", 0);
        wantedMoney = JsonUtils.GetInt(json, "tongjiReward", 0);
        multiple = JsonUtils.GetInt(json, "multiple", 0);
        wantedSrcUid = JsonUtils.GetString(json, "srcSiteuid", string.Empty);
        totalMoney = JsonUtils.GetLong(json, "money", 0);
        leftHp = JsonUtils.GetFloat(json, "hp", 0);
        defendType = (AttackDefendType)JsonUtils.GetInt(json, "shield", 0);
        defenseCount = JsonUtils.GetInt(json, "defenseTimes", 0);
        // defendType is passed by ref, so HardCode.Shield may replace the server value before any
        // property reads it.
        HardCode.Shield(ref defendType);

        // isRepair is set from the key's presence alone, so it can be true while repairInfo stays
        // null.
        if (isRepair = json.Keys.Contains("repair"))
        {
            JsonData repairJson = JsonUtils.GetJson(json, "repair");
            if (repairJson != null)
            {
                // Repair entries use the one-based building number as their key: goalBuildingIndex
                // 2 reads key "3", and the first two values go to StarFishRepair.
                JsonData[] repair = JsonUtils.GetArray(repairJson, (goalBuildingIndex + 1).ToString());
                if (repair != null && repair.Length >= 2)
                {
                    repairInfo = new StarFishRepair(goalBuildingIndex, JsonUtils.ToFloat(repair[0]), JsonUtils.ToFloat(repair[1]));
                }
            }
        }
        petJson = JsonUtils.GetJson(json, "pet");
        // petId falls back to 3 when the key is absent.
        petId = JsonUtils.GetInt(json, "petId", 3);

        destroyShieldNum = JsonUtils.GetInt(json, "decShield", 0);
        destroyShieldMoney = JsonUtils.GetInt(json, "decShieldMoney", 0);

        // These run last because ConfirmParms is built from this object and must see the final
        // parsed values.
        RefreshIslandData();
        GetConfirmParms();
    }

    public bool IsDefendSuccess
    {
        // && binds tighter than ||, so the pet check only limits normal shield defense, and a
        // turtle or mini shield counts as success even while pet 2 is in use.
        get { return this.IsTurtleDefend || this.IsMiniShieldDefend || this.IsNormalShieldDefend && !UISkillSelector.IsUsingPet(2); }
    } 

    public bool IsDefend
    {
        get { return this.IsNormalShieldDefend || this.IsTurtleDefend || this.IsMiniShieldDefend; }
    } 

    // 是否是护盾防御 不包括乌龟防御
    public bool IsNormalShieldDefend
    {
        get { return AttackDefendType.ShieldDefend == defendType; }
    }

    // 是否是乌龟防御
    public bool IsTurtleDefend
    {
        get { return AttackDefendType.TurtleDefend == defendType; }
    }

    // 是否是微型护盾
    public bool IsMiniShieldDefend
    {
        get { return AttackDefendType.MiniShieldDefend == defendType; }
    } 
    
	// 攻击了息壤并破坏的盾个数
    public int DestroyShieldNum
    {
        // With no defense or a mini shield, the server count is used; a normal shield or turtle
        // defense reports 1.
        get { return !this.IsDefend || this.IsMiniShieldDefend ? this.destroyShieldNum : 1; }
    }

    private void RefreshIslandData()
    {
        targetIslandData.platformUid = this.platformUid;

        Island island = MonoSingleton<AttackActionMgr>.Instance.Island;

        // The HP goes into the island held by AttackActionMgr, not into targetIslandData.
        island.data.buildingHps[goalBuildingIndex] = leftHp;
		
		// 设置建筑的等级
		island.data.buildings[goalBuildingIndex] = (leftHp != 0) ? island.data.buildings[goalBuildingIndex] : 0;
    }

    private ConfirmParms confirmParams = null;
    /// <summary>
    /// Built once and cached; the constructor's call fills it, so later calls return that same
    /// instance.
    /// </summary>
    public ConfirmParms GetConfirmParms()
    {
        if (null == this.confirmParams)
        {
            this.confirmParams = new ConfirmParms(this);
        }
        return this.confirmParams;
    }

    /// <summary> 根据结果决定那个头像应该出现什么表情 </summary>
    public EmojiStatus GetEmojiStatus()
    {
        // Defense success comes first; otherwise HP above 0 means damage, and 0 or less means
        // destroyed.
        if (this.IsDefendSuccess) {
            return EmojiStatus.AttackDefend;
        } else if (leftHp > 0.0f) {
            return EmojiStatus.AttackDamage;
        }
        return EmojiStatus.AttackDestroy;
    }
    
}
