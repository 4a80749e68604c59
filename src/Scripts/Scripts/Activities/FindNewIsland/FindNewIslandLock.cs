/*
 * Shows the empty-island model and its shadow on wake and creates a hidden unlock effect, which
 * Release destroys, either directly or from OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class FindNewIslandLock : MonoBehaviour
{
    public GameObject emptyIslandMode;
    public GameObject Shadow;
    
    public GameObject emptyIslandEffectPrefab;

    private GameObject emptyIslandEffect;

    private void Awake()
    {
        emptyIslandMode.SetActive(true);
        Shadow.SetActive(true);
        
        InitUnLockEffect();
    }

    private void OnDestroy()
    {
        Release();
    }

    private void InitUnLockEffect()
    {
        // Created without a parent, so destroying this object does not remove it.
        emptyIslandEffect = Instantiate(emptyIslandEffectPrefab);
        emptyIslandEffect.SetActive(false);
    }

    public void Release()
    {
        if (emptyIslandEffect != null)
        {
            Destroy(emptyIslandEffect);
        }
    }
}
