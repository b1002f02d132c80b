// Stand-in for the Unity engine: the script attributes (only SerializeField matters here, to
// JsonUtility and the serialisation defaults; the Inspector ones accept their arguments and keep
// nothing), SystemInfo.deviceType (always Desktop) and Cursor (values kept, no real cursor).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8f)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines = 3, int maxLines = 3)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// Only the name form. Unity also has overloads that take a validate flag and a priority.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
