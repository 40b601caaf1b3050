// Stand-in for Android.Util (Mono.Android): the log (to standard error) and display metrics.
namespace Android.Util
{
    public static class Log
    {
        static int Write(string level, string tag, string msg, object[] args)
        {
            if (System.Environment.GetEnvironmentVariable("DEVICE_LOG") == "1")
                System.Console.Error.WriteLine($"{level}/{tag}: {(args != null && args.Length > 0 ? string.Format(msg, args) : msg)}");
            // Returns 0 and writes only when DEVICE_LOG is "1", where Android's Log methods always
            // log and return the number of bytes written.
            return 0;
        }
        public static int Verbose(string tag, string msg, params object[] args) => Write("V", tag, msg, args);
        public static int Debug(string tag, string msg, params object[] args) => Write("D", tag, msg, args);
        public static int Info(string tag, string msg, params object[] args) => Write("I", tag, msg, args);
        public static int Warn(string tag, string msg, params object[] args) => Write("W", tag, msg, args);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density = 2.75f;
        public int WidthPixels = 1080, HeightPixels = 2340;
    }
}
