/*
 * Resets the named animator bool to false each time the state this behaviour is attached to is
 * exited.
 */
using UnityEngine;

public class EndAnimation : StateMachineBehaviour
{
    public string EndAnimationName;
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(EndAnimationName, false);
    }
}
