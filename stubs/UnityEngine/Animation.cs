// Stand-in for Unity: Animator and state machine behaviours. Plain data holders and the behaviour the game's code relies on.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public abstract class ScriptableObject : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // No animation is played: triggers are recorded in the order they were set.
    public sealed class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        // Stand-in API: the behaviours on the controller's states, and entering a state (as the controller would when its animation gets there).
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public void SetTrigger(string name) { triggers.Add(name); }

        public void EnterState()
        {
            foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
            {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}
