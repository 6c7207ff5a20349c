// Stand-in for the effect asset's NcEffectBehaviour: an effect part that is switched on when its
// effect plays and off when it stops. Nothing is drawn.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
    public void PlayEffect() { enabled = true; }

    public void StopEffect() { enabled = false; }
}
