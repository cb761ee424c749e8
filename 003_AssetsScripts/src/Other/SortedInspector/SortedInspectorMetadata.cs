/*
 * Declares an empty serializable SerializedNode class and a member-less SortedInspectorMetadata
 * component.
 */
using System;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Other.SortedInspector {

    [Serializable]
    public class SerializedNode {

    }

    [MonoDoc("Stores tree organization info on each component")]
    public class SortedInspectorMetadata : MonoBehaviour {

    }
}
