/*
 * Each time the object is enabled, shows the role model at two of the three anchor poses in turn,
 * skipping one chosen at random.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingLevelUp : MonoBehaviour
{
    public Transform role;
    public Transform[] roles = new Transform[3];

    private Animation mAnimation;

    void Awake()
    {
        mAnimation = GetComponentInChildren<Animation>();
        mAnimation.enabled = true;
        role.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        StartCoroutine(PlayRole());
    }

    IEnumerator PlayRole()
    {
        // The integer Random.Range excludes 3, so r is 0, 1 or 2.
        int r = Random.Range(0, 3);
        for (int i = 0; i < roles.Length; i++)
        {
            if (i != r)
            {
                role.gameObject.SetActive(true);
                role.localPosition = roles[i].localPosition;
                role.localEulerAngles = roles[i].localEulerAngles;
                role.localScale = roles[i].localScale;

                int c = 2;
                // Each pose lasts 2 * 0.733 / 1.5, about 0.98 seconds, and then the role is hidden
                // for one frame.
                yield return new WaitForSeconds((float)(c * 0.733f / 1.5f));
                role.gameObject.SetActive(false);
                yield return 0;
            }
        }
    }
}
