/*
 * Rescales a particle effect whenever particleScale changes, checking for a change in Update.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    private float _appliedScale = 1f;

    private void Update()
    {
        if (!Mathf.Approximately(particleScale, _appliedScale))
        {
            ChangeScale(particleScale);
        }
    }

    public void ChangeScale(float scale)
    {
        // The factor is relative to the last applied scale, so going from 2 to 3 multiplies the
        // current local scale by 1.5.
        float factor = scale / _appliedScale;
        particleScale = scale;
        _appliedScale = scale;
        if (alsoScaleGameobject)
        {
            transform.localScale *= factor;
            return;
        }
        // Used when alsoScaleGameobject is off; each child ParticleSystem transform is scaled,
        // inactive ones included.
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.transform.localScale *= factor;
        }
    }
}
