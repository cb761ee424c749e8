/*
 * The non-generic base lets code detect any ReorderableList, and the Vector3 subclass gives
 * serialization a closed, non-generic type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Serializable.Properties
{
    public class SimpleReorderableList { }

    public class ReorderableList<T> : SimpleReorderableList
    {
        public List<T> List;
    }

    [Serializable]
    public class ReorderableList_Vector3 : ReorderableList<Vector3> { }
}
