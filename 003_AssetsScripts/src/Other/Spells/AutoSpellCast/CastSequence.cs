/*
 * Plays a list of Cast steps one after another, driven by per-frame updates from
 * FrameUpdateStarter, which it joins on construction and leaves in Destroy. Execute resets every
 * step and starts at the first; each Update advances the current step and moves on once it
 * completes. An index of -1 marks the sequence as idle.
 */
using System.Collections.Generic;
using Assets.Scripts.Other.Utilities.Updates;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.AutoSpellCast {
    public class CastSequence : Updatable{

        private List<Cast> casts;
        private int currentCastIndex;

        private Spell currentTarget;
        private Vector3 currentPos;
        private Vector3 currentDir;

        public CastSequence(List<Cast> casts) {
            this.casts = casts;
            currentCastIndex = -1;
            FrameUpdateStarter frameUpdate = FrameUpdateStarter.GetInstance();
            frameUpdate.AddUpdatable(this);
        }

        public void Execute(Spell target, Vector3 position, Vector3 direction) {
            foreach (var cast in casts) {
                cast.Reset();
            }
            currentCastIndex = 0;
            currentTarget = target;
            currentPos = position;
            currentDir = direction;
        }

        public void Update(UpdateEvent updateEvent) {
            if (currentCastIndex < 0) { return; }

            var cast = casts[currentCastIndex];
            cast.Update(currentTarget, currentPos, currentDir);

            if (cast.IsComplete()) {
                // After the last step the index returns to -1, so IsExecutionComplete becomes true
                // and updates stop doing work.
                if (currentCastIndex >= casts.Count - 1) {
                    currentCastIndex = -1;
                }
                else {
                    currentCastIndex++;
                }
            }
        }

        public bool IsExecutionComplete() {
            return currentCastIndex < 0;
        }

        public void Destroy() {
            currentTarget = null;
            FrameUpdateStarter.GetInstance().RemoveUpdatable(this);
        }

        public static CastSequence MakeStandardSequence(float continuousTime) {
            List<Cast> casts = MakeStandardCasts(continuousTime);
            return new CastSequence(casts);
        }

        public static List<Cast> MakeStandardCasts(float continuousTime) {
            List<Cast> casts = new List<Cast>();
            // A zero-time step goes below zero on its first update, so begin and end normally fire
            // on one frame each while the middle step repeats for about continuousTime seconds.
            casts.Add(new Cast(CastOption.CAST_BEGIN, 0));
            casts.Add(new Cast(CastOption.CONTINUOUS_CAST, continuousTime));
            casts.Add(new Cast(CastOption.CAST_END, 0));
            return casts;
        }
    }
}
