/*
 * A contract for items that report through Active whether they are currently active.
 */
namespace Assets.Scripts.Other.SortedInspector.SelectionSystem
{
    public interface Selectable
    {
        bool Active();
    }
}
