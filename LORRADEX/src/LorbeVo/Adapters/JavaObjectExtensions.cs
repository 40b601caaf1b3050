namespace LorbeVo.Adapters
{
    /// <summary>
    /// Carries managed objects through Java-typed values, such as filter results.
    /// </summary>
    public static class JavaObjectExtensions
    {
        public static JavaObjectHandler ToJavaObject(this object instance) => new JavaObjectHandler(instance);

        public static T ToNetObject<T>(this Java.Lang.Object value) => (T)((JavaObjectHandler)value).Instance;
    }
}
