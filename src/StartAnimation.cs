/*
 * Resets the Animator float "State" to 0 on entering the state this behaviour is attached to.
 */
using UnityEngine;

public class StartAnimation : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(Animator.StringToHash("State"), 0);
    }
}
