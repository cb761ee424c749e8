/*
 * A contract for objects that receive an UpdateEvent through their Update method.
 */
namespace Assets.Scripts.Other.Utilities.Updates
{
    public interface Updatable
    {
        void Update(UpdateEvent updateEvent);
    }
}
