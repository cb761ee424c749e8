/*
 * A contract for list entries that set themselves up with Start and render themselves with Draw.
 */
namespace Assets.Scripts.Other.UI
{
    public interface SelfDrawingListable
    {
        void Start();

        void Draw();
    }
}
