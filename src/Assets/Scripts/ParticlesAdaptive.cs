/*
 * Adjusts particle scale to the screen aspect ratio when the object wakes, through a
 * ParticleScaler component that is added if missing. MatchWidth multiplies the current scale by
 * the width-to-height ratio divided by 0.6666667; MatchWidthAndHight applies that factor only when
 * it is at most 1 and otherwise sets scale 1. Type none leaves the object alone.
 */
using System;
using UnityEngine;

public class ParticleAdaptive : MonoBehaviour
{
	public bool AlsoScaleGameobject = false;
	public Type type;

    public enum Type
    {
        Addaptive,
        MatchWidth,
        none
    }

    void Awake()
    {
        if (type == Type.MatchWidth)
        {
            MatchWidth(gameObject);
        }
        if (type == Type.Addaptive)
        {
            MatchWidthAndHight(gameObject);
        }
    }

    public void MatchWidth(GameObject go)
    {
        var screenResolution = (Vector2)Utils.GetResolution();
        var scaler = go.transform.GetComponent<ParticleScaler>();
        if (scaler == null)
        {
            scaler = go.AddComponent<ParticleScaler>();
        }

        // The multiply builds on the existing scale, so each call compounds; for 1080x1920 the
        // factor is 0.5625/0.6666667 ≈ 0.84.
        scaler.particleScale *= screenResolution.x / screenResolution.y / 0.6666667f;
    }
    public void MatchWidthAndHight(GameObject go)
    {
        var screenResolution = (Vector2)Utils.GetResolution();
        var scaler = go.transform.GetComponent<ParticleScaler>();
        if (scaler == null)
        {
            scaler = go.AddComponent<ParticleScaler>();
        }
        // Passed to the scaler before ChangeScale so the change also covers the object's transform
        // when set.
        scaler.alsoScaleGameobject = AlsoScaleGameobject;
        // A factor above 1 is capped by scaling to 1, so particles only shrink on narrower
        // screens.
        if (screenResolution.x / screenResolution.y / 0.6666667f > 1)
        {
            scaler.ChangeScale(1);
        }
        else
        {
            scaler.ChangeScale(scaler.particleScale * (screenResolution.x / screenResolution.y) / 0.6666667f);
        }
    }

}
