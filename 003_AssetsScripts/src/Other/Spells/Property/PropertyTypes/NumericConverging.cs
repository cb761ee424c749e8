namespace Assets.Scripts.Other.Spells.Property.PropertyTypes {
    using Assets.Scripts.Other.Spells.Definition;
    using System.Collections.Generic;

    /// <summary>
    /// Use this property type in case your values need to tend towards some realistic converging series during the merge step.
    /// 
    /// If you have a very high number, making the overall sum quite high with lots of links, you do not want the result to be extremely long.
    /// Instead, you want it to reach some limit asymtotically. By using a geometric series, you can achieve this. The ratio between successive elements of the series is what we
    /// call the "damp". The closer the "damp" is to zero, the closer the limit of the series gets to the first element. The closer it gets to 1, the higher the series will converge.
    /// 
    /// -=-=-=-= COPY EXACTLY :) =-=-=-=-
    /// [PropertyDataSelect(typeof(NumericConvergingData))]
    /// public class <Name> : PropertyType
    /// {
    ///     private float value;
    ///     private float damp;
    /// 
    ///     public <Name>(PropertyData allData) : base(allData)
    ///     {
    ///         value = allData.numericConvergingData.value;
    ///         damp = allData.numericConvergingData.damp;
    ///     }
    /// 
    ///     public float GetValue()
    ///     {
    ///         return value;
    ///     }
    /// 
    ///     public float GetDamp()
    ///     {
    ///         return damp;
    ///     }
    /// }
    /// 
    /// Replace the <Name> field in the above snippet with the actual name. 
    /// Add members/methods to the <Name> class to enhance/change behavior.
    /// 
    /// Note that all add all data fields to "NumericConvergingData" (below).
    /// </summary>
    [PropertyDataSelect(typeof(NumericConvergingData))]
    class NumericConverging : PropertyType
    {
        private float value;
        private float damp;

        public NumericConverging(PropertyData allData) : base(allData)
        {
            value = allData.numericConvergingData.value;
            damp = allData.numericConvergingData.damp;
        }

        public float GetValue()
        {
            return value;
        }

        public float GetDamp()
        {
            return damp;
        }

        /// <summary>
        /// Computes value + v1*d + v2*d^2 + ..., where d is this instance's damp and the others'
        /// damp is ignored. The list order sets the weights. E.g. 10 with two more 10s at damp 0.5
        /// gives 10 + 5 + 2.5 = 17.5. The sum stays bounded only while |damp| &lt; 1; damp 1 gives
        /// the plain sum.
        /// </summary>
        public override PropertyType Merge(List<PropertyType> properties)
        {
            float value = this.value;
            // Multiplied before use, so the first merged value is weighted by damp, not by 1.
            float current = 1f;
            foreach (NumericConverging pt in properties)
            {
                current *= damp;
                value += pt.GetValue() * current;
            }

            PropertyData newPropertyData = new PropertyData
            {
                propertyName = PropertyName,

                numericConvergingData = new NumericConvergingData
                {
                    value = value,
                    damp = this.damp
                }
            };

            return new NumericConverging(newPropertyData);
        }

        public override void Destroy()
        {
            
        }
    }

    [System.Serializable]
    public class NumericConvergingData
    {
        public float value;
        public float damp;
    }
}
