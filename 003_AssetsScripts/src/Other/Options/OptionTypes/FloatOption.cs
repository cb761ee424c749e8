/*
 * Stores a float option as invariant-culture text, so the decimal separator is always a point
 * rather than a comma, and the saved text is the same on every locale.
 */
using System.Globalization;

namespace Assets.Scripts.Other.Options.OptionTypes
{
    public sealed class FloatOption : Option<float>
    {
        public FloatOption(OptionType type) : base(type)
        {
        }

        public FloatOption(OptionType type, float value) : base(type, value)
        {
        }

        public override string Serialize()
        {
            // The "R" round-trip format writes enough digits that float.Parse gives back the same
            // value.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public override void LoadFromSerialized(string serialized)
        {
            value = float.Parse(serialized, CultureInfo.InvariantCulture);
        }
    }
}
