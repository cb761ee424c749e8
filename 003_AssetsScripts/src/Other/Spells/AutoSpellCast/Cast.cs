/*
 * One timed step of an automatic spell cast: each Update subtracts the frame time and then makes
 * the chosen Spell call (begin, continuous or end) with the given position and direction. The step
 * is complete once its remaining time drops below zero, and Reset restores the full time so the
 * step can run again.
 */
using Assets.Scripts.Other.Utilities.Updates;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.AutoSpellCast {
    public class Cast
    {
        private readonly float time;
        private CastOption option;
        private float timeRemaining;


        public Cast(CastOption option, float time) {
            this.time = time;
            this.option = option;
            timeRemaining = time;
        }

        /// <summary>
        /// The copy starts with the full time, not with whatever time the old step had left.
        /// </summary>
        public Cast(Cast old) : this(old.option, old.time) {

        }

        public void Update(Spell target, Vector3 pos, Vector3 dir) {
            timeRemaining -= Time.deltaTime;
            Execute(target, pos, dir);
        }

        public bool IsComplete() {
            return timeRemaining < 0;
        }



        private void Execute(Spell target, Vector3 pos, Vector3 dir) {
            switch (option) {
                case CastOption.CAST_BEGIN:
                    target.CastBegin(pos, dir);
                    break;
                case CastOption.CONTINUOUS_CAST:
                    target.ContinuousCast(pos, dir);
                    break;
                case CastOption.CAST_END:
                    target.CastEnd();
                    break;
            }
        }

        public void Reset() {
            timeRemaining = time;
        }
    }
}
