// Stand-in for Org.Json (Mono.Android): the app only imports the namespace.
namespace Org.Json
{
    public class JSONObject : Java.Lang.Object { }
}
