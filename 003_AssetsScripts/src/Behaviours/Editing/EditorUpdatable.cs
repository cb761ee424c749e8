/*
 * A single contract for objects that can be made to refresh on demand through ForceUpdate.
 */
namespace Assets.Scripts.Behaviours.Editing
{
    public interface EditorUpdatable
    {
        void ForceUpdate();
    }
}
