// Stand-in for Android.Runtime (Mono.Android): binding attributes and the handle-ownership enum.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
    [AttributeUsage(AttributeTargets.All)] public sealed class GeneratedEnumAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class RegisterAttribute : Attribute { public RegisterAttribute(string name) { } public bool DoNotGenerateAcw { get; set; } }
    [AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { public bool AllMembers { get; set; } }
}
