// Stand-in for Java.IO (Mono.Android): files and output streams over System.IO.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string CanonicalPath
        {
            get
            {
                var full = System.IO.Path.GetFullPath(Path);
                var link = new FileInfo(full).LinkTarget;
                return link != null ? System.IO.Path.GetFullPath(link, System.IO.Path.GetDirectoryName(full)) : full;
            }
        }
        public bool IsDirectory => Directory.Exists(Path);
        /// <summary>
        /// This always returns true, while Java's mkdirs returns false when the directory already
        /// exists or cannot be made.
        /// </summary>
        public bool Mkdirs() { Directory.CreateDirectory(Path); return true; }
        public File ParentFile => System.IO.Path.GetDirectoryName(Path) is string p && p.Length > 0 ? new File(p) : null;
        public override string ToString() => Path;
    }

    public class IOException : System.IO.IOException { public IOException(string m = null) : base(m) { } }
    public class EOFException : IOException { public EOFException(string m = null) : base(m) { } }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;
        // Unbuffered, as Java's: what is written is in the file even if the stream is never closed.
        public FileOutputStream(string path) { stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1); }
        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public void Close() => stream.Dispose();
    }
}
