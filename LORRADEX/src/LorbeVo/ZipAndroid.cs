/*
 * Extracts a zip file into a destination folder on Android. Unzip walks the entries in order with
 * ZipInputStream. EntryPath resolves each entry name against the destination by canonical path and
 * returns null for any name that lands outside it; directory and file entries are then skipped
 * with a log line. Files get their parent folders made and are copied in 1024-byte chunks.
 */
using System;
using System.IO;
using LORRADEX.CoreShared;
using Java.IO;
using Java.Util.Zip;
    
namespace LorbeVo
{
    public class ZipAndroid : IZip
    {
        private static string EntryPath(string name, string pathOut)
        {
            var baseDir = new Java.IO.File(pathOut + "/").CanonicalPath;
            var target = new Java.IO.File(pathOut + "/" + name).CanonicalPath;
            // The trailing slash keeps a sibling such as /base/outx from passing a check against
            // /base/out. For example, with pathOut /base/out, the name ../x resolves to /base/x
            // and returns null, while a/b.txt resolves to /base/out/a/b.txt and is kept.
            var prefix = baseDir.EndsWith("/", StringComparison.Ordinal) ? baseDir : baseDir + "/";
            return target == baseDir || target.StartsWith(prefix, StringComparison.Ordinal) ? target : null;
        }

        void DirChecker(string dir,string pathOut)
        {
            var path = EntryPath(dir, pathOut);
            if (path == null)
            {
                System.Console.WriteLine("Decompress skipped entry outside destination : " + dir);
                return;
            }
            var f = new Java.IO.File(path);
            if (!f.IsDirectory)
            {
                f.Mkdirs();
            }
        }

        /// <summary>
        /// Errors are logged and passed on, so a partial extraction can remain but the caller is
        /// told.
        /// </summary>
        public void Unzip(string pathIn, string pathOut)
        {
            try
            {
                // OpenOrCreate turns a missing archive into an empty file, which yields no entries
                // and no error.
                var fileIn = new FileStream(pathIn, FileMode.OpenOrCreate);
                var inStream = new ZipInputStream(fileIn);
                ZipEntry zipEntry = null;
                while ((zipEntry = inStream.NextEntry) != null)
                {
                    System.Console.WriteLine("Decompress UnZipping : " + zipEntry.Name);
                    if (zipEntry.IsDirectory)
                    {
                        DirChecker(zipEntry.Name,pathOut);
                    }
                    else
                    {
                        var entryPath = EntryPath(zipEntry.Name, pathOut);
                        if (entryPath == null)
                        {
                            System.Console.WriteLine("Decompress skipped entry outside destination : " + zipEntry.Name);
                            continue;
                        }
                        // Parent folders are created here, so files do not rely on earlier
                        // directory entries.
                        new Java.IO.File(entryPath).ParentFile?.Mkdirs();
                        var fileOut = new FileOutputStream(entryPath);
                        var buffer = new byte[1024];
                        int len;
                        // Read stops at the end of the current entry, not of the archive,
                        // returning -1, so each file gets only its own bytes.
                        while ((len = inStream.Read(buffer)) > 0)
                        {
                            fileOut.Write(buffer, 0, len);
                        }
                        // CloseEntry finishes this entry before NextEntry moves to the following
                        // one.
                        inStream.CloseEntry();
                        fileOut.Close();
                    }
                }
                inStream.Close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Decompress Error UnZip" + e);
                throw;
            }
        }
    }
}
