/*
 * On entering this animator state, hides the owner's BoxSprites and SurroundingSprites children,
 * then destroys the owner; a missing child makes .gameObject throw.
 */
using UnityEngine;

public class StashEnd : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameObject boxSprites = animator.gameObject.transform.Find("BoxSprites").gameObject;
        boxSprites.SetActive(false);
        GameObject surroundingSprites = animator.gameObject.transform.Find("SurroundingSprites").gameObject;
        surroundingSprites.SetActive(false);
        Object.Destroy(animator.gameObject);
    }
}
