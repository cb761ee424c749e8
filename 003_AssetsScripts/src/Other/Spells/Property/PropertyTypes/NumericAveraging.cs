namespace Assets.Scripts.Other.Spells.Property.PropertyTypes {
    using Assets.Scripts.Other.Spells.Definition;
    using System.Collections.Generic;

    /// <summary>
    /// Use this property type in case your values need to be smoothly averaged out after we stack up N amount of spell branches. 
    /// The result is the average of all of these latter branches and the root of the tree.
    /// 
    /// -=-=-=-= COPY EXACTLY :) =-=-=-=-
    /// [PropertyDataSelect(typeof(NumericAveragingData))]
    /// public class <Name> : PropertyType
    /// {
    ///     private float value;
    ///     
    ///     public <Name>(PropertyData allData) : base(allData)
    ///     {
    ///         value = allData.numericAveragingData.value;
    ///     }
    ///     
    ///     public float GetValue()
    ///     {
    ///         return value;
    ///     }
    /// }
    /// 
    /// Replace the <Name> field in the above snippet with the actual name. 
    /// Add members/methods to the <Name> class to enhance/change behavior.
    /// 
    /// Note that all add all data fields to "NumericAveragingData" (below).
    /// </summary>
    [PropertyDataSelect(typeof(NumericAveragingData))]
    public class NumericAveraging : PropertyType
    {
        private float value;

        public NumericAveraging(PropertyData allData) : base(allData)
        {
            value = allData.numericAveragingData.value;
        }

        public float GetValue()
        {
            return value;
        }

        /// <summary>
        /// Returns the plain mean of this value and all others, e.g. 2, 4 and 6 give 12 / 3 = 4. An
        /// empty list returns this value unchanged.
        /// </summary>
        public override PropertyType Merge(List<PropertyType> properties)
        {
            float value = this.value;
            // Counting starts at 1 for this instance, so the division never divides by zero.
            float count = 1;

            // Every element must be a NumericAveraging; any other type throws
            // InvalidCastException.
            foreach (NumericAveraging pt in properties)
            {
                value += pt.GetValue();
                count++;
            }

            PropertyData newPropertyData = new PropertyData
            {
                numericAveragingData = new NumericAveragingData
                {
                    value = value / count
                },

                propertyName = PropertyName
            };

            return new NumericAveraging(newPropertyData);
        }

        public override void Destroy()
        {
            
        }
    }

    [System.Serializable]
    public class NumericAveragingData
    {
        public float value;
    }
}
