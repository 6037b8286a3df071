/*
 * Attached to animator states, it records the entered state on the fighter, which drives
 * isAttacking and invulnerable, and plays the state's sound if one is set.
 */
using UnityEngine;

public class FighterStateBehavior : StateMachineBehaviour
{
    public FighterStates behaviorState;
    public AudioClip soundEffect;
    protected Fighter fighter;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (fighter == null) { 
            fighter = animator.gameObject.GetComponent<Fighter>();
        }

        if (soundEffect != null) { 
            fighter.playSound(soundEffect);
        }
        
        fighter.currentState = behaviorState;
    }
}
