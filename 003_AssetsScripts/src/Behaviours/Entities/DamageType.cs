using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Entities {

    /// <summary>
    /// Element for a damage filter. This object can have subtypes to make further bundles of damage types.
    /// </summary>
    public class DamageType : ScriptableObject {

        /// <summary>
        /// Created lazily and not an asset, so only this one instance counts as the default type.
        /// </summary>
        private static DamageType defaultType;

        public DamageType[] subTypes;

        public static DamageType GetDefaultType() {
            return defaultType ?? (defaultType = CreateInstance<DamageType>());
        }

        /// <summary>
        /// Subtypes are searched recursively, so a type matches itself and every type below it.
        /// subTypes must not be null.
        /// </summary>
        public bool Matches(DamageType type) {
            if (this == type) {
                return true;
            }
            return subTypes.Any(t => t.Matches(type));
        }
    }

    /// <summary>
    /// Filter for damage types. This allows certain damage types to be ignored
    /// </summary>
    [System.Serializable]
    public class DamageTypeFilter {

        public FilterMode mode;
        public DamageType[] selectedTypes;
        public bool defaultTypeMatches = true;

        public bool Matches(DamageType type) {

            // The default type bypasses the mode; only defaultTypeMatches decides.
            if (type == DamageType.GetDefaultType()) {
                return defaultTypeMatches;
            }

            // A type is blocked if it falls under any selected type.
            if (mode == FilterMode.ALLOW_ALL_BUT_SELECTED) {
                return !selectedTypes.Any(t => t.Matches(type));
            }
            if (mode == FilterMode.ONLY_ALLOW_SELECTED) {
                return selectedTypes.Any(t => t.Matches(type));
            }
            // Any other mode value throws.
            throw new System.NotImplementedException();
        }
    }
}
