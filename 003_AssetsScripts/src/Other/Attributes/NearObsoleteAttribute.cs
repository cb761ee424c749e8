using System;

namespace Assets.Scripts.Other.Attributes
{
    /// <summary>
    /// Used to identify an element which is unloved, but still referenced in code
    /// </summary>
    public class NearObsoleteAttribute : Attribute {
        /// <summary>
        /// The explanation records why the element is still kept.
        /// </summary>
        public NearObsoleteAttribute(string explanation)
        {
            this.explanation = explanation;
        }

        private string explanation;
    }
}
