/*
 * A pool of identical CastSequences so one spell can run several overlapping casts at once. Each
 * pool member gets its own copies of the Cast steps, since every Cast tracks its own remaining
 * time. Execute starts the first idle sequence it finds, searching round-robin from the one used
 * last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.AutoSpellCast {
    public class MultiCastSequence
    {
        List<CastSequence> sequences;

        int currentSequenceIndex;

        public MultiCastSequence(List<Cast> casts, int poolSize)
        {
            sequences = new List<CastSequence>();
            for (int i=0; i<poolSize; i++) {
                // The copy constructor gives each sequence fresh steps with their full time.
                List<Cast> castCopy = casts.Select(cast => new Cast(cast)).ToList();
                sequences.Add(new CastSequence(castCopy));
            }
            currentSequenceIndex = 0;
        }

        public void Execute(Spell target, Vector3 position, Vector3 direction) {
            //Go through loop and find an available cast sequence that isnt currently casting
            int searchAttempts = 0;
            // With a pool of 3 that is all busy, the search moves three times, checks every
            // member, logs a warning and starts nothing.
            while (!sequences[currentSequenceIndex].IsExecutionComplete()) {
                searchAttempts++;
                currentSequenceIndex++;
                if (currentSequenceIndex >= sequences.Count) {
                    currentSequenceIndex = 0;
                }

                if (searchAttempts >= sequences.Count) {
                    Debug.LogWarning("Cast Sequence pool size is too small!");
                    return;
                }
            }

            CastSequence sequence = sequences[currentSequenceIndex];
            sequence.Execute(target, position, direction);
        }

        public void Destroy() {
            foreach (CastSequence sequence in sequences) {
                sequence.Destroy();
            }

            sequences = null;
        }

        public static MultiCastSequence MakeStandardSequence(float continuousTime, int poolSize) {
            List<Cast> castOptions = CastSequence.MakeStandardCasts(continuousTime);
            return new MultiCastSequence(castOptions, poolSize);
        }
    }
}
