// Stands in for Swift.Lib.ZipFile, the reader of the installed package (a zip) that ResourceMgr
// opens at Application.dataPath. The work is handed on to System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace Swift.Lib
{
    public class ZipFile : IDisposable
    {
        ZipArchive archive;

        /// <summary>
        /// Opens the zip at path for reading. The callers pass false for the flag, whose meaning
        /// they don't show; it is ignored.
        /// </summary>
        public ZipFile(string path, bool flag)
        {
            archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read);
        }

        public bool ExistFile(string entry)
        {
            return archive.GetEntry(entry) != null;
        }

        /// <summary>
        /// The bytes of the entry, or null when the package has no such entry.
        /// </summary>
        public byte[] ReadFile(string entry)
        {
            ZipArchiveEntry e = archive.GetEntry(entry);
            if (e == null)
                return null;
            using (Stream s = e.Open())
            using (MemoryStream ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
