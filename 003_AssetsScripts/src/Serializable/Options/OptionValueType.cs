/*
 * Three option value kinds: float, integer and boolean.
 */
namespace Assets.Scripts.Serializable.Options
{
    public enum OptionValueType
    {
        FLOAT,
        INTEGER,
        BOOLEAN,
    }
}
