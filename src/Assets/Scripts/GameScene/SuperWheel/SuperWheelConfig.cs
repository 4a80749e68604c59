/*
 * Parses item lists per wheel type from a JSON "config" object and serves the list for the wheel
 * type currently in Global.wheelData. Unknown or null types give an empty array.
 */
using System.Collections.Generic;
using LitJson;

public class SuperWheelConfig
{
    private Dictionary<string, SuperWheelItemData[]> _itemsDict = new Dictionary<string, SuperWheelItemData[]>();

    public void Parse(JsonData json)
    {
        JsonData config = JsonUtils.GetJson(json, "config");
        if (config == null)
        {
            return;
        }
        foreach (string wheelType in config.Keys)
        {
            JsonData[] array = JsonUtils.ToArray(config[wheelType]);
            var items = new SuperWheelItemData[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                // Missing "type" or "value" fields become an empty string and 0.
                items[i] = new SuperWheelItemData(JsonUtils.GetString(array[i], "type", string.Empty), JsonUtils.GetLong(array[i], "value", 0L));
            }
            // Replaces the lists for types present in this JSON and keeps those left by earlier
            // Parse calls.
            _itemsDict[wheelType] = items;
        }
    }

    public SuperWheelItemData[] GetItems()
    {
        SuperWheelItemData[] items;
        return _itemsDict.TryGetValue(Global.wheelData.superWheelData.wheelType ?? string.Empty, out items) ? items : new SuperWheelItemData[0];
    }

    /// <summary>
    /// Throws IndexOutOfRangeException for an index outside the current list, including any index
    /// when the type has no list.
    /// </summary>
    public SuperWheelItemData GetItemFromIndex(int index)
    {
        return GetItems()[index];
    }

    public int CurrentWheelTypeItemCount
    {
        get { return GetItems().Length; }
    }
}
