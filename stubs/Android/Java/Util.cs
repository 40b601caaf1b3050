// Stand-in for Java.Util (Mono.Android): Locale over .NET cultures, Zip over System.IO.Compression.
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language.ToLowerInvariant(); }
        public string Language { get; }
        public static Locale Default => new Locale(Android.App.Device.Language ?? CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public override string ToString() => Language;
    }
}

namespace Java.Util.Concurrent
{
    public class TimeUnit : Java.Lang.Object { }
}

namespace Java.Util.Zip
{
    public class ZipEntry : Java.Lang.Object
    {
        internal ZipArchiveEntry Entry;
        public string Name => Entry.FullName;
        public bool IsDirectory => Entry.FullName.EndsWith("/");
        public long Size => Entry.Length;
    }

    /// <summary>Reads a zip archive entry by entry, as the Java stream does.</summary>
    public class ZipInputStream : Java.Lang.Object
    {
        readonly ZipArchive zip;
        int next;
        Stream current;
        public ZipInputStream(Stream input) { zip = input.Length == 0 ? null : new ZipArchive(input, ZipArchiveMode.Read); }
        public ZipEntry NextEntry
        {
            get
            {
                CloseEntry();
                if (zip == null || next >= zip.Entries.Count) return null;
                var e = zip.Entries[next++];
                if (!e.FullName.EndsWith("/")) current = e.Open();
                return new ZipEntry { Entry = e };
            }
        }
        public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);
        public int Read(byte[] buffer, int offset, int count)
        {
            if (current == null) return -1;
            int n = current.Read(buffer, offset, count);
            return n == 0 ? -1 : n;
        }
        public void CloseEntry() { current?.Dispose(); current = null; }
        public void Close() { CloseEntry(); zip?.Dispose(); }
    }
}
