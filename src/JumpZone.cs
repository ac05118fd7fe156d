/*
 * While a Player-tagged collider stays inside the trigger, its CharacterMotion jump multiplier is
 * set to JumpForceZone every physics step and set back to 1 on exit. The collider must have a
 * CharacterMotion.
 */
using UnityEngine;


public class JumpZone : MonoBehaviour
{
    [SerializeField]
    private float JumpForceZone = 2;

  
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<CharacterMotion>().JumpMultiplyZone(JumpForceZone);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<CharacterMotion>().JumpMultiplyZone(1);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
