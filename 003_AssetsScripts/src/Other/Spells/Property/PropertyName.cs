/*
 * Names every spell property. MergeElements walks all the members in declaration order, and
 * PropertyLoader finds the default definition for each member by matching this name. Members are
 * numbered from 0 in order, so inserting one shifts the value of every later member.
 */
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Property {
    public enum PropertyName {

        COLOR_PALETTE,
        SCALE,
        CAST_AUDIO,
        RICOCHET_AUDIO,
        HIT_AUDIO,
        CONTINUOUS_AUDIO,
        CHARGE_AUDIO,
        DEPRICATED_FAIL_AUDIO,

        VELOCITY,
        DAMAGE,
        HEAL,
        RANGE,
        CHARGE_TIME,
        TIME_BETWEEN_CASTS,
        MAX_CONTINUOUS_CAST_TIME,
        RICOCHET_COUNT,
        TIME_BETWEEN_STRIKES,


        ACCURACY,
        MAX_CASTING_AIM_SPEED,
        CASTING_MOVE_SPEED_MULTIPLIER,
        CASTING_ROTATE_SPEED_MULTIPLIER,
        QUANTITY,
        CAMERA_SHAKE
    }
}
