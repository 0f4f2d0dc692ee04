// Stand-in for the Unity engine: the inspector and component attributes that src/ uses.
using System;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class MinAttribute : Attribute { public MinAttribute(float min) { } }
    public class SpaceAttribute : Attribute { }
    public class TextAreaAttribute : Attribute { }
    public class SerializeField : Attribute { }

    // Read by AddComponent: a RectTransform among the types makes the object's transform one.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) : this(type) { m_Type1 = type2; }
    }
}
