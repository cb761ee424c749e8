/*
 * Stores an int option as invariant-culture decimal text and parses it back the same way, so the
 * saved text does not depend on the player's locale.
 */
using System.Globalization;

namespace Assets.Scripts.Other.Options.OptionTypes
{
    public sealed class IntegerOption : Option<int>
    {
        public IntegerOption(OptionType type) : base(type)
        {
        }

        public IntegerOption(OptionType type, int value) : base(type, value)
        {
        }

        public override string Serialize()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public override void LoadFromSerialized(string serialized)
        {
            // Throws on text that is not a whole number or lies outside the int range.
            value = int.Parse(serialized, CultureInfo.InvariantCulture);
        }
    }
}
