// Stand-in for Mono.Android namespaces the app only imports (Android.Systems, Icu.Lang, TextClassifiers) and Play Services Common.Apis.
namespace Android.Systems { public static class Os { } }
namespace Android.Icu.Lang { public static class UCharacter { } }
namespace Android.Views.TextClassifiers { public class TextClassifier : Java.Lang.Object { } }
namespace Android.Gms.Common.Apis { public class ApiException : System.Exception { } }
namespace Android.Provider { public static class ContactsContract { public static class CommonDataKinds { } } public static class CalendarContract { public static class Colors { } } }
namespace Android.Icu.Text { public static class CaseMap { } }
namespace Android.Graphics { public class BlurMaskFilter : Java.Lang.Object { } }
namespace Android.App
{
}
