/// <summary>
/// 引导配置加载
/// </summary>
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;


/// <summary>
/// Loads three JSON text assets at construction: dialog entries keyed by id, raw guide entries
/// taken from the "_d" array, and target entries keyed by GuideTargetID.
/// </summary>
public class GuideConfig : CSharpSingleton<GuideConfig>
{

    private string DialogConfigFileName = "dialogConfig";
    public Dictionary<int, DialogConfigItem> _dialogConfigs = new Dictionary<int, DialogConfigItem>();

    private string GuideConfigFileName = "guideConfig";
    private JsonData[] guideInfos;

    private string TargetConfigFileName = "targetConfig";
    public Dictionary<GuideTargetID, TargetConfigItem> _targetConfigs = new Dictionary<GuideTargetID, TargetConfigItem>();

    public GuideConfig()
    {
        InitData();
    }

    public void InitData()
    {
        // Only the dialog count is checked, so once dialogs are loaded a later call does not retry
        // the guide or target tables.
        if (_dialogConfigs.Count > 0)
        {
            return;
        }
        InitDialogConfig();
        InitGuideConfig();
        InitTargetConfig();
    }
    //初始化引导串
    private void InitGuideConfig()
    {
        if (guideInfos != null && guideInfos.Length > 0)
        {
            return;
        }
        JsonData guideData = ReadJsonData(GuideConfigFileName);
        if (guideData == null)
        {
            Debug.LogError("GuideConfig Data is Null");
            return;
        }
        // If the file is missing, guideInfos stays null, so GetGuideInfos tries again on each call
        // and can still return null.
        guideInfos = JsonUtils.GetArray(guideData, "_d");
    }

    public JsonData[] GetGuideInfos()
    {
        if(guideInfos == null)
            InitGuideConfig();
        return guideInfos;
    }

    #region 指向对象配置
    private void InitTargetConfig()
    {
        if (_targetConfigs.Count > 0)
        {
            return;
        }
        JsonData TargetData = ReadJsonData(TargetConfigFileName);
        if (TargetData == null)
        {
            Debug.LogError("TargetConfig Data is Null");
            return;
        }
        ParseTargetConfig(TargetData);
    }

    private void ParseTargetConfig(JsonData targetJson)
    {
        // The table is cleared before filling, so parsing again replaces earlier entries.
        _targetConfigs.Clear();
        JsonData[] dialogs = JsonUtils.GetArray(targetJson, "target");
        for (int i = 0; i < dialogs.Length; i++)
        {
            JsonData dialog = dialogs[i];
            TargetConfigItem configItem = new TargetConfigItem();
            configItem.ParseData(dialog);
            // For duplicate ids the first entry wins; for example, two entries with targetid 5
            // keep only the first, and entries without "targetid" all map to 0.
            if (!_targetConfigs.ContainsKey(configItem.TargetID))
            {
                _targetConfigs.Add(configItem.TargetID, configItem);
            }
        }
    }

    public TargetConfigItem GetTargetConfigItem(GuideTargetID targetId)
    {
        if (_targetConfigs.ContainsKey(targetId))
        {
            return _targetConfigs[targetId];
        }
        // Unknown ids return null, so callers must check the result.
        return null;
    }
    #endregion
    #region 对话框配置
    /// <summary>
    /// 初始化对话框配置表
    /// </summary>
    private void InitDialogConfig()
    {
        if (_dialogConfigs.Count > 0)
        {
            return;
        }
        JsonData dialogData = ReadJsonData(DialogConfigFileName);
        if (dialogData == null)
        {
            Debug.LogError("DialogConfig Data is Null");
            return;
        }
        ParseDialogConfig(dialogData);
    }
    /// <summary>
    /// 解析对话配置文件
    /// </summary>
    /// <param name="dialogJson"></param>
    private void ParseDialogConfig(JsonData dialogJson)
    {
        _dialogConfigs.Clear();
        JsonData[] dialogs = JsonUtils.GetArray(dialogJson, "dialog");
        for (int i = 0; i < dialogs.Length; i++)
        {
            JsonData dialog = dialogs[i];
            DialogConfigItem configItem = new DialogConfigItem();
            configItem.ParseData(dialog);
            // Same first-wins rule: entries lacking "id" all parse to 0, and only the first of
            // them is stored.
            if (!_dialogConfigs.ContainsKey(configItem.Id))
            {
                _dialogConfigs.Add(configItem.Id, configItem);
            }
        }
    }


    /// <summary>
    /// 获取一个文本数据
    /// </summary>
    /// <param name="configId"></param>
    /// <returns></returns>
    public DialogConfigItem GetDialogConfigItem(int configId)
    {
        DialogConfigItem item = null;
        if (_dialogConfigs.ContainsKey(configId))
        {
            item = _dialogConfigs[configId];
        }
        return item;
    }
    #endregion

    /// <summary>
    /// 读取json数据
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public JsonData ReadJsonData(string fileName)
    {
        JsonData jsonData = null;
        string jsonContent = null;
        // Resources.Load takes a path without an extension, so "dialogConfig.json" and
        // "dialogConfig" load the same asset from the GuideConfig resources folder.
        TextAsset ta = Resources.Load<TextAsset>("GuideConfig/"  + Path.GetFileNameWithoutExtension(fileName));//去掉后缀名称
        if (ta != null && !string.IsNullOrEmpty(ta.text))
        {
            jsonContent = ta.text;
        }
        // A missing asset or empty text skips parsing and returns null.
        if (!string.IsNullOrEmpty(jsonContent))
        {
            try
            {
                jsonData = JsonMapper.ToObject(jsonContent);
            }
            catch (Exception e)
            {
                // Parse errors are logged with the stack trace only, and null is returned; the
                // calling Init method then also logs "Data is Null".
                Debug.LogError(e.StackTrace);
            }
        }
        return jsonData;
    }

}
