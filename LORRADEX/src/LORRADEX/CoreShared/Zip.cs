/*
 * Extracts a zip archive into a folder entry by entry, skipping any entry whose resolved path
 * leaves the folder, creating folders as needed and copying file data in 1 KB chunks.
 */
using Java.IO;
using Java.Util.Zip;
using System;

namespace LORRADEX.CoreShared
{
    public class Zip //Usato per la decompressione della mappa
    {

        public void Unzip(string pathIn, string pathOut)
        {
            try
            {
                // OpenOrCreate makes an empty file when pathIn is missing, and reading that finds
                // no entries.
                ZipInputStream zin = new ZipInputStream(new System.IO.FileStream(pathIn, System.IO.FileMode.OpenOrCreate));
                ZipEntry ze = null;
                while ((ze = zin.NextEntry) != null)
                {
                    System.Console.WriteLine("Decompress UnZipping : " + ze.Name);
                    // Entry names like "../x" resolve outside pathOut and are skipped before
                    // anything is written.
                    if (!IsInsideOut(pathOut, pathOut + "/" + ze.Name))
                    {
                        System.Console.WriteLine("Decompress Skipped entry outside destination : " + ze.Name);
                        continue;
                    }
                    if (ze.IsDirectory)
                    {
                        DirChecker(ze.Name, pathOut);
                    }
                    else
                    {
                        // Parent folders are created here, so files do not rely on earlier
                        // directory entries.
                        new File(pathOut + "/" + ze.Name).ParentFile?.Mkdirs();
                        FileOutputStream fout = new FileOutputStream(pathOut + "/" + ze.Name);
                        byte[] buffer = new byte[1024];
                        int count;
                        // Read reports how many bytes it filled and only that many are written, so
                        // the final partial chunk is not padded.
                        while ((count = zin.Read(buffer)) > 0)
                        {
                            fout.Write(buffer, 0, count);
                        }
                        zin.CloseEntry();
                        fout.Close();
                    }
                }

                zin.Close();
            }
            catch (Exception e)
            {
                // Any error stops extraction, leaving files already written in place; the caller
                // hears of it, so that an archive cut short is not taken for the update.
                System.Console.WriteLine("Decompress Error UnZip" + e);
                throw;
            }
        }

        private static bool IsInsideOut(string pathOut, string entryPath)
        {
            // Canonical paths resolve "..", "." and symbolic links, so the check compares real
            // locations.
            string basePath = new File(pathOut + "/").CanonicalPath;
            string target = new File(entryPath).CanonicalPath;
            // The trailing slash stops a sibling prefix from passing: with base /data/out,
            // /data/outer/f fails while /data/out/f passes.
            return target == basePath || target.StartsWith(basePath.TrimEnd('/') + "/", StringComparison.Ordinal);
        }

        private void DirChecker(string dir, string pathOut)
        {
            File f = new File(pathOut + "/" + dir);
            if (!f.IsDirectory)
            {
                f.Mkdirs();
            }
        }

    }
}
