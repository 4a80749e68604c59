/*
 * Keeps the user's wheel skin state: which skins are unlocked, which are still locked, and which
 * are unviewed and so count as new. The constructor loads two id sets from UserPrefs. Parse
 * rebuilds the lists from the server's "unlock" object and then merges in the WheelSkinMgr config
 * through LoadDataByConfig. CheckGainNewSkin and SetSkinUnNew update the sets, raise
 * "UpdateNoticeNum" and save both sets again. HasNewSkin reads the parsed lists once Parse has
 * run, and before that reads the config flag and the locally saved new-gain ids.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/****
 * 用户自己的转盘皮肤数据
 ***/
public class WheelSkinData
{
    /// <summary>
    /// UserPrefs keys, each holding a comma-joined list of skin ids.
    /// </summary>
    private const string HasCheckSkinIdPrefKey = "HasCheckWheelSkinId";
    private const string NewGainSkinIdPrefKey = "NewGainSkinId";
    
    /// <summary>
    /// 已解锁皮肤列表（包含0皮肤）
    /// </summary>
    public List<WheelSkinDetail> unlockList;
    /// <summary>
    /// 未解锁皮肤id列表
    /// </summary>
    public List<int> lockList;

    /// <summary>
    /// 配置中是否有本身自带且尚未查看过的皮肤
    /// </summary>
    private bool _hasNewBornOwnSkin;
    /// <summary>
    /// 已查看过的皮肤Id集（本地持久化）
    /// </summary>
    private HashSet<int> _hasCheckSkinIdSet;
    /// <summary>
    /// 用户新获得的皮肤Id集（本地持久化）
    /// </summary>
    private HashSet<int> _newGainSkinIdSet;

    public WheelSkinData()
    {
        unlockList = new List<WheelSkinDetail>();
        lockList = new List<int>();
        _hasCheckSkinIdSet = new HashSet<int>();
        _newGainSkinIdSet = new HashSet<int>();

        IsDataBack = false;
        // Loading happens here, so both sets already hold the saved ids before
        // CheckHasNewBornOwnSkinByConfig or Parse reads them.
        LoadUserPrefs(HasCheckSkinIdPrefKey,_hasCheckSkinIdSet);
        LoadUserPrefs(NewGainSkinIdPrefKey, _newGainSkinIdSet);
    }

    public bool IsDataBack { get; private set; }
    /// <summary>
    /// Counts the normal skin, since unlockList always holds it after Parse.
    /// </summary>
    public int TotalCount { get { return unlockList.Count + lockList.Count; } }
    /// <summary>
    /// 是否有新皮肤未查看
    /// </summary>
    public bool HasNewSkin
    {
        // Only counts are compared, not membership. For example, with 4 unlocked entries (normal
        // skin plus 3) and 2 checked ids, 4 - 1 - 2 = 1, which is above 0, so the result is true.
        get
        {
            //后台返回后
            if (IsDataBack)
            {
                //0号皮肤不用排除:unlockList.Count
                //返回数据中含有但本地没有查看过皮肤:_hasCheckSkinIdSet.Count
                return unlockList.Count - 1 - _hasCheckSkinIdSet.Count > 0;
            }
            //等待后台返回有没有新皮肤数据
            else
            {
                //配置中拥有初始就拥有但是尚未查看的皮肤
                return _hasNewBornOwnSkin ||
                     //用户本地记录的新获得皮肤数>0
                     _newGainSkinIdSet.Count > 0;
            }
        }
    }
    /// <summary>
    /// 根据配置检查是否有初始自带且尚未查看的皮肤
    /// </summary>
    public void CheckHasNewBornOwnSkinByConfig()
    {
        // When saved new-gain ids exist, the flag keeps its earlier value, because HasNewSkin is
        // already true from that set before Parse.
        if (_newGainSkinIdSet.Count <= 0)
        {
            _hasNewBornOwnSkin = false;
            //检查是否已经全部查看,即本地记录中包含配置文件中的所有皮肤
            for (int i = 0, iMax = MonoSingleton<WheelSkinMgr>.Instance.configList.Count; i < iMax; i++)
            {
                var config = MonoSingleton<WheelSkinMgr>.Instance.configList[i];
                // The config's wheelType is cast to SkinConfigType by ordinal, so BornOwn must be
                // 0 in the config.
                if (SkinConfigType.BornOwn == (SkinConfigType)config.wheelType && !_hasCheckSkinIdSet.Contains((int)(config.id)))
                {
                    _hasNewBornOwnSkin = true;
                    //本身属于新皮肤的已达成，可以提前返回
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 解析后台数据
    /// </summary>
    public void Parse(JsonData json)
    {
        //清除老数据
        unlockList.Clear();
        lockList.Clear();
        //后台返回数据中属于已解锁的皮肤Id集
        var unlockIdSet = new HashSet<int>();

        //为玩家皮肤列表中添加0皮肤
        unlockList.Add(new WheelSkinDetail(MonoSingleton<WheelSkinMgr>.Instance.NormalSkinId));

        //解析返回数据
        var unlockJson = JsonUtils.GetJson(json, "unlock");
        //解析新获得皮肤数据
        if (unlockJson != null && !unlockJson.IsArray && unlockJson.Keys.Count > 0)
        {
            // Each key is a skin id. A key that does not parse as an int is skipped.
            foreach (var key in unlockJson.Keys)
            {
                int skinId;
                if (!int.TryParse(key, out skinId))
                {
                    continue;
                }
                // The key's integer value goes to WheelSkinDetail as given. A skin is new unless
                // its id has been checked.
                unlockList.Add(new WheelSkinDetail(skinId,JsonUtils.GetInt(unlockJson,key),!_hasCheckSkinIdSet.Contains(skinId)));
                if (!unlockIdSet.Contains(skinId))
                {
                    unlockIdSet.Add(skinId);
                }
            }
        }
        //刷新需要显示剩余时间的皮肤过期时间戳
        MonoSingleton<WheelSkinMgr>.Instance.RefreshSkinExpireTimestamp(unlockList);
        //使用本地config数据填充后台返回数据的缺失部分
        LoadDataByConfig(unlockIdSet);
        // This is set even when LoadDataByConfig returned early. In that case lockList stays empty
        // and no born-own skins are added.
        IsDataBack = true;
    }

    /// <summary>
    /// 加载本地配置数据
    /// </summary>
    private void LoadDataByConfig(HashSet<int> unlockIdSet)
    {
        //玩家上线时间早于配置数据未返回，无法完成数据格式化，等待远程配置数据返回
        if (!MonoSingleton<WheelSkinMgr>.Instance.IsConfigBack)
        {
            return;
        }

        // Born-own skins are gathered here and not put straight into unlockList, so that they can
        // be inserted as one block.
        List<WheelSkinDetail> bornOwnList = new List<WheelSkinDetail>();
        //遍历后台配置数据
        for (int i = 0, iMax = MonoSingleton<WheelSkinMgr>.Instance.configList.Count; i < iMax; i++)
        {
            var config = MonoSingleton<WheelSkinMgr>.Instance.configList[i];
            int skinId = (int)config.id;
            //已经解锁的皮肤不是新皮肤
            if (unlockIdSet.Contains(skinId))
            {
                continue;
            }
            var skinType = (SkinConfigType)(config.wheelType);
            switch (skinType)
            {
                case SkinConfigType.BornOwn:
                    //后台配置中初始都拥有的皮肤
                    bornOwnList.Add(new WheelSkinDetail(skinId, newSkin: !_hasCheckSkinIdSet.Contains(skinId)));
                    break;
                case SkinConfigType.ActionGain:
                    //后台配置中玩家达成条件获取的皮肤
                    lockList.Add(skinId);
                    break;
                // ActivityWheel and WheelIcon entries go into neither list.
                default:
                    continue;
            }
        }
        //将初始都拥有的皮肤放于获取的皮肤之前
        if (bornOwnList.Count > 0)
        {
            // Index 1 keeps the normal skin first, so the order is normal skin, then born-own
            // skins, then server-unlocked skins.
            unlockList.InsertRange(1, bornOwnList);
        }
    }

    /// <summary>
    /// 用于新获得皮肤展示
    /// </summary>
    public void CheckGainNewSkin(List<RewardDetailData> skinRewardList)
    {
        // An empty reward list returns here without raising the event or saving.
        if (skinRewardList.Count <= 0)
        {
            return;
        }
        var gainSet = new HashSet<int>();
        for (int i = 0, iMax = skinRewardList.Count; i < iMax; i++)
        {
            var skinId = skinRewardList[i].subKey;
            gainSet.Add(skinId);
            // Each reward is added as a new unlocked skin whether or not an entry for the same id
            // is already in the list.
            unlockList.Add(new WheelSkinDetail(skinId,newSkin:true));
            //本地记录待查看皮肤
            if (!_newGainSkinIdSet.Contains(skinId))
            {
                _newGainSkinIdSet.Add(skinId);
            }
        }
        //从未解锁列表中移除已获得的皮肤
        for (int i = lockList.Count - 1; i >= 0; i--)
        {
            // The loop walks backward, so RemoveAt does not shift the items that are still to be
            // checked.
            if (gainSet.Contains(lockList[i]))
            {
                lockList.RemoveAt(i);
            }
        }
        // The notice count is refreshed before the sets are saved.
        EventCenter.Invoke("UpdateNoticeNum");
        SaveUserPrefs();
    }

    /// <summary>
    /// 玩家查看皮肤后将其标记为旧皮肤
    /// </summary>
    public void SetSkinUnNew(WheelSkinDetail data)
    {
        // The id goes into the checked set and leaves the new-gain set, so it stops counting in
        // both branches of HasNewSkin.
        data.isNew = false;
        //add to local record
        if (!_hasCheckSkinIdSet.Contains(data.Id))
        {
            _hasCheckSkinIdSet.Add(data.Id);
        }
        //remove from local record
        if (_newGainSkinIdSet.Contains(data.Id))
        {
            _newGainSkinIdSet.Remove(data.Id);
        }
        EventCenter.Invoke("UpdateNoticeNum");
        SaveUserPrefs();
    }

    
    private void SaveUserPrefs()
    {
        SaveUserPrefs(HasCheckSkinIdPrefKey, _hasCheckSkinIdSet);
        SaveUserPrefs(NewGainSkinIdPrefKey, _newGainSkinIdSet);
    }
    /// <summary>
    /// 加载本地数据
    /// </summary>
    private void LoadUserPrefs(string key,HashSet<int> set)
    {
        // A missing key reads as empty, which leaves the set as the constructor made it.
        var valueStr = UserPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(valueStr))
        {
            return;
        }
        // For example, "3,7,x,7" loads as {3, 7}: the part that does not parse is dropped and the
        // duplicate is ignored.
        var splitId = valueStr.Split(',');
        for (int i = 0, iMax = splitId.Length; i < iMax; i++)
        {
            int id;
            if (!int.TryParse(splitId[i], out id))
            {
                continue;
            }
            if(set.Contains(id))
            {
                continue;
            }
            set.Add(id);
        }
    }
    /// <summary>
    /// 保存本地数据
    /// </summary>
    private void SaveUserPrefs(string key,HashSet<int> set)
    {
        // An empty set is written as an empty string, which LoadUserPrefs reads back as no ids.
        string value = string.Empty;
        if (set.Count > 0)
        {
            var list = new List<string>();
            foreach (int id in set)
            {
                list.Add(id.ToString());
            }
            value = string.Join(",", list.ToArray());
        }
        // The ids are written in HashSet enumeration order, which has no meaning when they are
        // read back.
        UserPrefs.SetString(key, value);
    }

    /// <summary>
    /// 皮肤配置类型
    /// </summary>
    private enum SkinConfigType
    {
        /// <summary>
        /// 本身自带(即开局就有的皮肤)
        /// </summary>
        BornOwn,
        /// <summary>
        /// 后续通过玩家行为获取
        /// </summary>
        ActionGain,
        /// <summary>
        /// 活动期间使用的皮肤类型
        /// </summary>
        ActivityWheel,
        /// <summary>
        /// 图标
        /// </summary>
        WheelIcon,
    }
}
