/*
 * Lists the three spatial axes X, Y and Z as enum values 0, 1 and 2.
 */
namespace Assets.Scripts.Behaviours.Environment
{
    public enum Axis
    {
        X, Y, Z
    }
}
