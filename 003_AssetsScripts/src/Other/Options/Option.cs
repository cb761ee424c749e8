namespace Assets.Scripts.Other.Options
{
    /// <summary>
    /// One option of the save file: its type and its value, written as text that never contains a comma
    /// </summary>
    public abstract class Option<T>
    {
        protected T value;

        protected Option(OptionType type)
        {
            Type = type;
        }

        protected Option(OptionType type, T value)
        {
            Type = type;
            this.value = value;
        }

        public OptionType Type { get; private set; }

        public T GetValue()
        {
            return value;
        }

        public abstract string Serialize();

        public abstract void LoadFromSerialized(string serialized);
    }
}
