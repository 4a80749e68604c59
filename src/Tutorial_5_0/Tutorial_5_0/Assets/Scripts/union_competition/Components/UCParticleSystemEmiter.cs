/*
 * Emits one particle from each assigned ParticleSystem using default EmitParams, so each system's
 * own settings apply; does nothing when the array is unassigned.
 */
using UnityEngine;

public class UCParticleSystemEmiter : MonoBehaviour {
    [SerializeField]
    ParticleSystem[] _particleSystems;

    public void Emit() {
        if (_particleSystems != null) {
            ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
            for (int index = 0; index < _particleSystems.Length; index++) {
                _particleSystems[index].Emit(emitParams, 1);
            }
        }
    }
}
