/*
 * Four billboard options: one for each single axis, or all axes together.
 */
namespace Assets.Scripts.Behaviours.Environment
{
    public enum BillboardMode
    {
        X_AXIS, Y_AXIS, Z_AXIS, ALL_AXIS
    }
}
