/*
 * Wraps any managed object in a Java.Lang.Object so that an adapter's GetItem can return entities;
 * callers read the object back through Instance.
 */
namespace LorbeVo.Adapters
{
    public class JavaObjectHandler : Java.Lang.Object
    {
        private object _instance;

        public JavaObjectHandler(object instance)
        {
            _instance = instance;
        }

        public object Instance => _instance;
    }
}
