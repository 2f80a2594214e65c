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

    // No animation is played: triggers are recorded in the order they were set, and on the animator's next update each
    // enters the state it leads to, whose behaviours get OnStateEnter (as the controller's transitions do).
    public sealed class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        int entered;

        // Stand-in API: the behaviours of the state each trigger leads to.
        public readonly Dictionary<string, List<StateMachineBehaviour>> triggeredStates = new Dictionary<string, List<StateMachineBehaviour>>();

        /// <summary>
        /// Every call counts here; Unity fires a trigger set twice before use only once.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        void Update()
        {
            for (; entered < triggers.Count; entered++)
            {
                if (!triggeredStates.TryGetValue(triggers[entered], out List<StateMachineBehaviour> behaviours)) continue;
                foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
                {
                    behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }
    }
}
