/*
 * Parses a mercy result. hasMercy is true only when the field equals 1, and money is read from the
 * nested "reward" object, defaulting to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJson;
using LitJson;

public class UIMercyShowParms {
    public int money;
    public bool hasMercy;

    public void Parse (JsonData json) {
        hasMercy = JsonUtils.GetInt(json, "hasMercy", 0) == 1;
        var rewardJson = JsonUtils.GetJson(json, "reward");
        money = JsonUtils.GetInt(rewardJson, "money", 0);
    }
}
