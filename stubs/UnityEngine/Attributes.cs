// Stand-in for UnityEngine's script attributes (engine not available here).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// Unity's TooltipAttribute derives from PropertyAttribute, while this stub's derives from
    /// Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    /// <summary>
    /// Unity also has a parameterless SpaceAttribute constructor, but this stub needs a height.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public class InspectorNameAttribute : Attribute { public readonly string displayName; public InspectorNameAttribute(string displayName) { this.displayName = displayName; } }

    /// <summary>AddComponent adds the required component first when it is missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }

    /// <summary>AddComponent refuses a second component of the class that carries it.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)] public sealed class DisallowMultipleComponent : Attribute { }
    /// <summary>
    /// This stub drops the menu name, while Unity keeps it as componentMenu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    /// <summary>Lower orders get their messages first (the player loop reads it).</summary>
    [AttributeUsage(AttributeTargets.Class)] public class DefaultExecutionOrder : Attribute { public int order { get; } public DefaultExecutionOrder(int order) { this.order = order; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Unity also has AfterAssembliesLoaded, BeforeSplashScreen and SubsystemRegistration, but this
    /// stub has only these two.
    /// </summary>
    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1 }

    /// <summary>The first EngineLoop.Step runs these static methods once per process.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
