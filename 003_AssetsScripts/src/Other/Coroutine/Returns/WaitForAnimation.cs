using UnityEngine;

namespace Assets.Scripts.Other.Coroutine.Returns
{
    /// <summary>
    /// Waits until the animator has entered the given state and then left or finished it
    /// </summary>
    public class WaitForAnimation : CustomReturn
    {
        /// <summary>
        /// Seconds to wait for the state to begin before giving up
        /// </summary>
        private const float ENTER_TIMEOUT = 1f;

        private readonly Animator animator;
        private readonly int layer;
        private readonly int stateHash;
        private readonly float startTime;
        private bool entered;

        /// <param name="layer">Animator layer of the state, null for the base layer</param>
        public WaitForAnimation(Animator animator, string stateName, int? layer)
        {
            this.animator = animator;
            this.layer = layer ?? 0;
            stateHash = Animator.StringToHash(animator.GetLayerName(this.layer) + "." + stateName);
            startTime = Time.time;
        }

        public override bool IsDone()
        {
            if (animator == null)
            {
                return true;
            }

            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
            bool inState = info.nameHash == stateHash;

            if (!entered)
            {
                entered = inState;
                return !entered && Time.time - startTime > ENTER_TIMEOUT;
            }

            return !inState || info.normalizedTime >= 1;
        }
    }
}
