/*
 * A timed effect zone. SetEffectStats records the owner and team, enables the collider after
 * _CollisionActivationDelay seconds and disables it after _Duration seconds, both timed from that
 * call.
 */
using UnityEngine;

public class EffectStats : MonoBehaviour
{
    public string _Owner;
    public int _Team;
    public Collider _ColliderZone;
    public float _Duration;
    public float _CollisionActivationDelay;
    public Renderer _RenderObject;
    public float _DamageAmount;

    public void SetEffectStats (string _GetOwner, int _GetTeam) {

        _Owner = _GetOwner;
        _Team = _GetTeam;

        Invoke ("ActivateCollider", _CollisionActivationDelay);
        Invoke ("FinishEffect", _Duration);
    }

    void ActivateCollider () {

        _ColliderZone.enabled = true;
    }

    public void SetColorOfObject () {

        // Reading material gives this renderer its own material instance, so other objects sharing
        // the original keep their color.
        _RenderObject.material.color = new Color(0.5f, 0.5f, 0.5f, 1); // Color gris
    }


    void FinishEffect () {

        _ColliderZone.enabled = false;
    }
}
