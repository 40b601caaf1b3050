// Stand-in for Java.Security and Java.Net (Mono.Android); the app only imports Java.Net.
namespace Java.Security
{
    public class SecureRandom : Java.Lang.Object { }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object { }
}
