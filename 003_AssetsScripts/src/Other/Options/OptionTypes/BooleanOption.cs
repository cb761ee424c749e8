/*
 * Stores a bool option as the text bool.ToString gives, "True" or "False", and reads it back with
 * bool.Parse, which throws on any other text.
 */
namespace Assets.Scripts.Other.Options.OptionTypes
{
    public sealed class BooleanOption : Option<bool>
    {
        public BooleanOption(OptionType type) : base(type)
        {
        }

        public BooleanOption(OptionType type, bool value) : base(type, value)
        {
        }

        public override string Serialize()
        {
            return value.ToString();
        }

        public override void LoadFromSerialized(string serialized)
        {
            value = bool.Parse(serialized);
        }
    }
}
