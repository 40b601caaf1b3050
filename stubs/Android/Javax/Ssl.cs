// Stand-in for Javax.Net.Ssl (Mono.Android): the TLS context the app resets at start (.NET does TLS itself).
namespace Javax.Net.Ssl
{
    public class SSLContext : Java.Lang.Object
    {
        public string Protocol { get; private set; }
        public static SSLContext GetInstance(string protocol) => new SSLContext { Protocol = protocol };
        public void Init(object keyManagers, object trustManagers, Java.Security.SecureRandom random) => Android.App.Device.Record("SSLContext.Init " + Protocol);
    }
}
