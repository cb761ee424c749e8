/*
 * A contract for pooled objects: switch them on or off, report whether they are active, and expose
 * their Transform.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.Pool
{
    public interface Poolable
    {
        void Deactivate();

        void Activate();

        bool IsActive();

        Transform GetTransform();
    }
}
