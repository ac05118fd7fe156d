/*
 * When this component is disabled, it activates every _TurnOn object and then deactivates every
 * _TurnOff object, so an object listed in both ends up inactive.
 */
using UnityEngine;

public class EnableConfiguration : MonoBehaviour
{
    public GameObject[] _TurnOn;
    public GameObject[] _TurnOff;
    private void OnDisable()
    {
        for (int i = 0; i < _TurnOn.Length; i++)
        {
            _TurnOn[i].SetActive(true);
        }

        for (int i = 0; i < _TurnOff.Length; i++)
        {
            _TurnOff[i].SetActive(false);
        }
    }
}
