using System;

namespace Assets.Scripts.Other.Attributes
{
    /// <summary>
    /// Describes what a component (or one of its fields) does
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class MonoDocAttribute : Attribute {
        public MonoDocAttribute(string description)
        {
            this.description = description;
        }

        private string description;
    }
}
