using UnityEngine;

public class CrossTarget : MonoBehaviour
{
    public Camera cam;
    public Transform aimPos;
    Ray ray;
    RaycastHit hit;

    //crosstarget changer position
    // Update is called once per frame
    void Update()
    {
        ray.origin = cam.transform.position;
        ray.direction = cam.transform.forward;

        //change position y anda z
        if (Physics.Raycast(ray, out hit))
        {
            transform.position = hit.point;
        }
        else
        {
            transform.position = aimPos.position;
        }
    }
}
