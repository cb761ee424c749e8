/*
 * Three ways an object can be used: tapped, toggled, or used automatically.
 */
namespace Assets.Scripts.Other.ObjectUseage
{
    public enum UseageTypeName
    {
        TAP,
        TOGGLE,
        AUTO_USE,
    }
}
