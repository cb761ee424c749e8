/*
 * Data-free marker attribute that can be placed only on classes.
 */
using System;

namespace Assets.Scripts.Other.SelectorSystem {

    [AttributeUsage(AttributeTargets.Class)]
    public class SelectableSerializableAttribute : Attribute {

    }
}
