// Stand-in for RAIN (AI middleware): RAIN.Serialization - the inspector attributes motors and navigators carry.
using System;

namespace RAIN.Serialization {
    public enum FieldVisibility { Show, Hide }

    [AttributeUsage(AttributeTargets.Class)]
    public class RAINSerializableClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RAINSerializableFieldAttribute : Attribute {
        public FieldVisibility Visibility { get; set; }
    }
}
