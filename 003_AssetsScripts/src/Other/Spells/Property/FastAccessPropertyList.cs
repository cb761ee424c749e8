/*
 * Wraps a PropertyList and copies each spell property it uses into a plain property, so callers
 * can read values without a dictionary lookup and type check. UpdateProperties refreshes every
 * copy from the list; it runs once in the constructor and again after each ReplaceProperty. The
 * numeric setters change only the copy, not the wrapped list, so the next refresh overwrites any
 * value set through them.
 */
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Property {

    public class FastAccessPropertyList
    {
        private PropertyList originalList;


        public FastAccessPropertyList(PropertyList pList) {
            originalList = pList;
            UpdateProperties();
        }

        /// <summary>
        /// Audio and palette entries are the property objects returned by the list, while the
        /// numeric properties below are snapshots of values.
        /// </summary>
        public ColorPalette Tint { get; private set; }
        public Audio CastAudio { get; private set; }
        public Audio RicochetAudio { get; private set; }
        public Audio HitAudio { get; private set; }
        public Audio ChargeAudio { get; private set; }
        public Audio ContinuousAudio { get; private set; }

        /// <summary>
        /// Heal and Damage have no public setter, so they change only through a refresh.
        /// </summary>
        public int Heal { get; private set; }
        public int Damage { get; private set; }

        public float Scale { get; set; }
        public float Velocity { get; set; }
        public float Accuracy { get; set; }
        public int Quantity { get; set; }
        public float Range { get; set; }
        public float MaxCastingAimSpeed { get; set; }
        public float CastingMoveSpeedMultiplier { get; set; }
        public float CastingRotateSpeedMultiplier { get; set; }
        public float CameraShake { get; set; }
        public int RicochetCount { get; set; }
        public float ChargeTime { get; set; }
        public float TimeBetweenCasts { get; set; }
        public float MaxContinuousCastTime { get; set; }
        public float TimeBetweenStrikes { get; set; }


        /// <summary>
        /// Get creates and caches a default property for any name the wrapped list lacks, so a
        /// refresh can add entries to that list.
        /// </summary>
        public void UpdateProperties() {
            Tint = originalList.Get<ColorPalette>(PropertyName.COLOR_PALETTE);

            CastAudio = originalList.Get<Audio>(PropertyName.CAST_AUDIO);
            RicochetAudio = originalList.Get<Audio>(PropertyName.RICOCHET_AUDIO);
            HitAudio = originalList.Get<Audio>(PropertyName.HIT_AUDIO);
            ContinuousAudio = originalList.Get<Audio>(PropertyName.CONTINUOUS_AUDIO);
            ChargeAudio = originalList.Get<Audio>(PropertyName.CHARGE_AUDIO);

            // Whole-number properties are rounded to the nearest integer, with halves going to the
            // even number: a damage value of 12.5 becomes 12 and 13.5 becomes 14.
            Damage = Mathf.RoundToInt(originalList.Get<NumericConverging>(PropertyName.DAMAGE).GetValue());
            Heal = Mathf.RoundToInt(originalList.Get<NumericConverging>(PropertyName.HEAL).GetValue());
            Velocity = originalList.Get<NumericConverging>(PropertyName.VELOCITY).GetValue();
            Quantity = Mathf.RoundToInt(originalList.Get<NumericAveraging>(PropertyName.QUANTITY).GetValue());
            Range = originalList.Get<NumericConverging>(PropertyName.RANGE).GetValue();
            ChargeTime = originalList.Get<NumericConverging>(PropertyName.CHARGE_TIME).GetValue();
            TimeBetweenCasts = originalList.Get<NumericConverging>(PropertyName.TIME_BETWEEN_CASTS).GetValue();
            TimeBetweenStrikes = originalList.Get<NumericAveraging>(PropertyName.TIME_BETWEEN_STRIKES).GetValue();
            MaxCastingAimSpeed = originalList.Get<NumericAveraging>(PropertyName.MAX_CASTING_AIM_SPEED).GetValue();
            CastingMoveSpeedMultiplier = originalList.Get<NumericAveraging>(PropertyName.CASTING_MOVE_SPEED_MULTIPLIER).GetValue();
            CastingRotateSpeedMultiplier = originalList.Get<NumericAveraging>(PropertyName.CASTING_ROTATE_SPEED_MULTIPLIER).GetValue();
            Scale = originalList.Get<NumericAveraging>(PropertyName.SCALE).GetValue();
            MaxContinuousCastTime = originalList.Get<NumericAveraging>(PropertyName.MAX_CONTINUOUS_CAST_TIME).GetValue();
            Accuracy = originalList.Get<NumericAveraging>(PropertyName.ACCURACY).GetValue();
            CameraShake = originalList.Get<NumericAveraging>(PropertyName.CAMERA_SHAKE).GetValue();
            RicochetCount = Mathf.RoundToInt(originalList.Get<NumericConverging>(PropertyName.RICOCHET_COUNT).GetValue());
        }

        /// <summary>
        /// Replace adds the property if it is missing; the refresh after it reloads every field,
        /// including numeric values set directly since the last refresh.
        /// </summary>
        public void ReplaceProperty(PropertyType property) {
            originalList.Replace(property);
            UpdateProperties();
        }
    }
}
