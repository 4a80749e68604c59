/*
 * Relays each call to EmitPaiticle as the OnWantEmitEvent event, when anything is subscribed.
 */
using UnityEngine;

public class UCShipEventHandler : MonoBehaviour {
    public event System.Action OnWantEmitEvent;

    public void EmitPaiticle() {
        if (OnWantEmitEvent != null) {
            OnWantEmitEvent();
        }
    }
}
