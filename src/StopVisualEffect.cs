/*
 * Calls Stop on each VisualEffect in _Effects once, _Time seconds after start; the GameObject
 * itself stays.
 */
using UnityEngine;
using UnityEngine.VFX;

public class StopVisualEffect : MonoBehaviour
{
    public float _Time;
    public VisualEffect[] _Effects;

    private void Start()
    {
        Invoke("StopThisVFX", _Time);
    }

    private void StopThisVFX()
    {
        for (int i = 0; i < _Effects.Length; i++)
        {
            _Effects[i].Stop();
        }
    }
}
