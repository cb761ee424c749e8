/*
 * Data-free marker attribute that can be placed only on fields.
 */
using System;

namespace Assets.Scripts.Other.SelectorSystem {

    [AttributeUsage(AttributeTargets.Field)]
    public class EndOfGroupAttribute : Attribute {
    }
}
