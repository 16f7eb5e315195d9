using UnityEngine;
using PalacePets.Decoration;

/// <summary>
/// Animator state script that tells the pet controller the treat animation is over when the state
/// exits.
/// </summary>
public class OnTreatComplete : StateMachineBehaviour
{
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<PetAnimationController>().FinishedTreat();
	}
}
