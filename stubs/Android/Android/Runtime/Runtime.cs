// Stand-in for Android.Runtime (Mono.Android): binding attributes and the handle-ownership enum.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
    [AttributeUsage(AttributeTargets.All)] public sealed class GeneratedEnumAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { public bool AllMembers { get; set; } }
}
