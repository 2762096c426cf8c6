/*
 * Reads resource files by relative path, preferring a copy in the local patch folder and falling
 * back to the application package, which is opened as a zip archive. Both routes strip a leading
 * UTF-8 byte order mark. InitApk must have run before a lookup reaches the package, since
 * ExistInPackage uses the archive directly; Dispose closes it and a later InitApk opens it again.
 */
using System;
using System.IO;

public class ResourceMgr
{
    public static ResourceMgr Instance = new ResourceMgr();
    Swift.Lib.ZipFile apk;

    public ResourceMgr()
    {
    }

    public void InitApk()
    {
        if (apk == null)
            apk = new Swift.Lib.ZipFile(UnityEngine.Application.dataPath, false);
    }

    public void Dispose()
    {
        if (apk != null)
        {
            apk.Dispose();
            apk = null;
        }
    }

    public byte[] ReadBytes(string path)
    {
        // A file in the local patch folder overrides a packaged file with the same path; a path
        // found in neither returns null.
        if (ExistInLocalPatch(path))
            return ReadBytesFromLocalPatch(path);
        else if (ExistInPackage(path))
            return ReadBytesFromPackage(path);
        return null;
    }

    public bool ExistInLocalPatch(string path)
    {
        string filePath = ResourcePathUtil.LocalPatchPath + "/" + path;
        return File.Exists(filePath);
    }

    public bool ExistInPackage(string path)
    {
        return apk.ExistFile(ResourcePathUtil.GetAssetPath(path));
    }

    public byte[] ReadBytesFromLocalPatch(string path)
    {
        string filePath = ResourcePathUtil.LocalPatchPath + "/" + path;
        return EscapeBom(path, File.ReadAllBytes(filePath));
    }

    public byte[] ReadBytesFromPackage(string path)
    {
        return EscapeBom(path, apk.ReadFile(ResourcePathUtil.GetAssetPath(path)));
    }

    public byte[] EscapeBom(string fileName, byte[] bs)
    {
        // Only the three-byte UTF-8 mark EF BB BF is removed; other content, and null, pass
        // through unchanged.
        if (bs != null && bs.Length >= 3 && bs[0] == 0xef && bs[1] == 0xbb && bs[2] == 0xbf)
        {
            byte[] tmp = new byte[bs.Length - 3];
            Buffer.BlockCopy(bs, 3, tmp, 0, bs.Length - 3);
            return tmp;
        }
        return bs;
    }
}
