/*
 * Replays two shield effects: each method turns its object off and on again so it restarts even if
 * already active. The insert effect is first moved to this object's position.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class BetAnimationClip : MonoBehaviour
{
    [SerializeField] private GameObject shieldShow;                                        //护盾出现特效
    [SerializeField] private GameObject shieldInset;                                       //护盾插入特效

    private void ShieldShowEffect()
    {
        shieldShow.SetActive(false);
        shieldShow.SetActive(true);
    }

    private void ShieldInsetEffect()
    {
        shieldInset.transform.position = transform.position;
        shieldInset.SetActive(false);
        shieldInset.SetActive(true);
    }
}
