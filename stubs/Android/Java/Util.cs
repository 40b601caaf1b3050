// Stand-in for Java.Util (Mono.Android): Locale over .NET cultures, Zip over System.IO.Compression.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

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
        public string Name { get; init; }
        public bool IsDirectory => Name.EndsWith("/");
    }

    /// <summary>
    /// Reads a zip archive front to back, entry by entry from their local headers, as the Java stream
    /// does: an archive cut short gives the start of the entry it cuts, then fails (EOFException).
    /// </summary>
    public class ZipInputStream : Java.Lang.Object
    {
        readonly BinaryReader input;
        Stream current;
        bool cut;
        public ZipInputStream(Stream input) { this.input = new BinaryReader(input); }
        public ZipEntry NextEntry
        {
            get
            {
                CloseEntry();
                var head = input.ReadBytes(30);
                if (head.Length < 30 || BitConverter.ToUInt32(head, 0) != 0x04034b50) return null;
                // Entries flagged as sized after their data are refused here, though Java's
                // ZipInputStream reads them.
                if ((BitConverter.ToUInt16(head, 6) & 8) != 0) throw new NotSupportedException("zip entries sized after their data");
                var name = Encoding.UTF8.GetString(input.ReadBytes(BitConverter.ToUInt16(head, 26)));
                input.ReadBytes(BitConverter.ToUInt16(head, 28));
                long size = BitConverter.ToUInt32(head, 18);
                var data = input.ReadBytes((int)size);
                cut = data.Length < size;
                // Any method other than 8 (deflate) is read as stored, and no CRC is checked,
                // where Java throws a ZipException for an unknown method or a bad checksum.
                current = BitConverter.ToUInt16(head, 8) == 8 ? new DeflateStream(new MemoryStream(data), CompressionMode.Decompress) : new MemoryStream(data);
                return new ZipEntry { Name = name };
            }
        }
        public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);
        public int Read(byte[] buffer, int offset, int count)
        {
            if (current == null) return -1;
            int n;
            try { n = current.Read(buffer, offset, count); }
            catch (InvalidDataException) when (cut) { n = 0; }
            if (n == 0 && cut) throw new Java.IO.EOFException("Unexpected end of ZLIB input stream");
            return n == 0 ? -1 : n;
        }
        public void CloseEntry() { current?.Dispose(); current = null; }
        public void Close() { CloseEntry(); input.Dispose(); }
    }
}
