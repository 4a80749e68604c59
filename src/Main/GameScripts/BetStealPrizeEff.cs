/*
 * Shows the bet steal-prize effect for five seconds. The first call loads and instantiates the
 * prefab and keeps it in a static instance. Each call takes a new id from a shared counter. Only
 * the call whose id is still the latest when its wait ends destroys the object and unloads the
 * asset request, so the next call loads it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BetStealPrizeEff : MonoBehaviour
{
    
    static BetStealPrizeEff instance;
    static int _showId;
    static GameAssetRequest _request;

    [SerializeField]
    Text _text;

    /// <param name="multiple">目标倍数</param>
    public static IEnumerator Show(int multiple) {
        GameAssetRequest request = null;
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("BetEff/BetStealPrizeEff");
            yield return request;
            instance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<BetStealPrizeEff>();
            _request = request;
        }
        // Overlapping calls share the object. If call 1 is still waiting when call 2 starts, call
        // 1 sees _showId 2 and leaves the effect up for call 2 to remove.
        int id = ++_showId;
        instance.gameObject.SetActive(false);
        // Turning the object off and back on restarts it even when it is already showing.
        instance.gameObject.SetActive(true);
        if (multiple > 1)
        {
            instance._text.text = "*" + multiple.ToString();
        }
        yield return Yielders.GetWaitForSeconds(5f);
        if (id == _showId)
        {
            Destroy(instance.gameObject);
            if (_request != null)
            {
                _request.Unload();
                _request = null;
            }
        }
    }
    
    void Awake() {
        GetComponent<Canvas>().worldCamera = Global.uiEffectCamera;
    }
}
