/*
 * A serializable class with no fields, so it carries no data of its own.
 */
using System;

namespace Assets.Scripts.Serializable.Properties
{
    [Serializable]
    public class EmptySpace
    {
    }
}
