// Stand-in for Java.IO (Mono.Android): files and output streams over System.IO.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File dir, string name) { Path = System.IO.Path.Combine(dir.Path, name); }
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
        public string Name => System.IO.Path.GetFileName(Path);
        public bool IsDirectory => Directory.Exists(Path);
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs() { Directory.CreateDirectory(Path); return true; }
        public bool Delete() { if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path); else if (Directory.Exists(Path)) Directory.Delete(Path); else return false; return true; }
        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;
        public override string ToString() => Path;
    }

    public class IOException : System.IO.IOException { public IOException(string m = null) : base(m) { } }
    public class EOFException : IOException { public EOFException(string m = null) : base(m) { } }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;
        // Unbuffered, as Java's: what is written is in the file even if the stream is never closed.
        public FileOutputStream(string path) { stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1); }
        public FileOutputStream(File file) : this(file.Path) { }
        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public void Flush() => stream.Flush();
        public void Close() => stream.Dispose();
    }
}
