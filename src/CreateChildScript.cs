/*
 * On start, spawns one copy of the prefab as a child placed at the parent's origin with no local
 * rotation.
 */
using UnityEngine;

public class CreateChildScript : MonoBehaviour
{
    public GameObject _ChildPrefab;

    private void Start()
    {
        Transform _Temp = Instantiate(_ChildPrefab, transform).transform;

        _Temp.transform.localPosition = Vector3.zero;
        _Temp.transform.localRotation = Quaternion.identity;
    }
}
