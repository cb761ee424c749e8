using System;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// Thrown when a spell property can not be made from its definition
    /// </summary>
    public class PropertyLoadException : Exception
    {
        public PropertyLoadException(string msg) : base(msg)
        {
        }
    }
}
