/*
 * Inspector-set assets for Beam: ray, pulse and sparks prefabs plus charge and loop sounds.
 */
using Assets.Scripts.Behaviours.GameAudio;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Beam
{
    public class BeamData : ElementData {
        public GameObject rayPrefab;
        public GameObject pulsePrefab;
        public GameObject sparksPrefab;

        public ClipTuple chargeSound;
        public ClipTuple loopSound;
    }
}
