/*
 * Eases a NavMeshAgent's base offset toward five times the negative ground distance below root.
 */
using UnityEngine;
using UnityEngine.AI;

public class StickToGound : MonoBehaviour
{
    public Transform root;
    public LayerMask layerMask;
    RaycastHit hit;

    public NavMeshAgent agent;
    public float distance;
    void Update()
    {
        // Non-Walkable hits or misses keep the previous distance; a distance of 0.2 gives a target
        // offset of -1.
        if(Physics.Raycast(new Ray(root.position,Vector3.down),out hit, 2f, layerMask))
        {
            if(hit.transform.tag == "Walkable")
            {
                Debug.DrawLine(root.position, hit.point);
                distance = Vector3.Distance(root.position, hit.point );
            }
        }
        agent.baseOffset = Mathf.Lerp(agent.baseOffset, -distance*5, Time.deltaTime*10);
    }
}
