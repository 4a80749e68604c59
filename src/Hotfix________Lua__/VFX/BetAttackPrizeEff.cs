/*
 * Coroutine that shows one shared prize effect for about delay seconds. The first call loads and
 * instantiates the prefab and keeps its loader. Each call bumps _showId, restarts the object and,
 * for multiples above 1, sets the text. Once the rest of delay has passed, it destroys the
 * instance and unloads the asset, but only if no later Show started meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;

public class BetAttackPrizeEff : MonoBehaviour
{
    private static BetAttackPrizeEff instance;
    private static int _showId;
    private static GameAssetRequest _loader;

    private void Awake()
    {
        GetComponent<Canvas>().worldCamera = Global.uiCamera;
    }

    public static IEnumerator Show(int multiple, float delay = 3)
    {
        float timeBegin = Time.time;
        GameAssetRequest loader = null;
        if (instance == null)
        {
            loader = GameAssets.LoadAsync<GameObject>("BetEff/BetAttackPrizeEff");
            yield return loader;
            instance = Object.Instantiate<GameObject>(loader.asset as GameObject).GetComponent<BetAttackPrizeEff>();
            _loader = loader;
        }
        int id = ++_showId;
        instance.gameObject.SetActive(false);
        instance.gameObject.SetActive(true);
        if (multiple > 1)
        {
            // For a multiple of 1 or less, the text left from an earlier call stays.
            instance._text.text = "*" + multiple.ToString();
        }
        // Load time counts toward the delay. For example, delay 3 with 1.2 s of loading waits 1.8
        // s, and loading longer than 3 s waits 0.
        yield return Yielders.GetWaitForSeconds(Mathf.Max(delay - (Time.time - timeBegin), 0));
        // A newer call owns the instance and its cleanup.
        if (id == _showId)
        {
            Object.Destroy(instance.gameObject);
            if (_loader != null)
                _loader.Unload();
            _loader = null;
        }
    }

    [SerializeField] private Text _text;
}
