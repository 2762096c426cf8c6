/*
 * Checks how ResourceMgr finds a file by path: in a zip package that the test builds and points
 * UNITY_DATA_PATH at, or in the local patch folder, which is read first. InitApk must run again
 * after Dispose so that a change of package takes effect. Each test puts back the shipped package
 * or deletes its patch file, so later tests see the normal data.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

/// <summary>ResourceMgr: the package zip at Application.dataPath and the local patch folder.</summary>
public class ResourceTests
{
    [Fact]
    public void ReadsAPackageEntryWithoutItsByteOrderMarkAndNullForAMissingFile()
    {
        GameScene.Start();
        string zip = Path.Combine(GameScene.DataFolder, "package.zip");
        using (ZipArchive archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
        {
            using (Stream s = archive.CreateEntry("assets/Configs/bom.txt").Open())
            {
                // The first three bytes are the UTF-8 byte order mark, which the read must strip,
                // leaving only "hi".
                s.Write(new byte[] { 0xef, 0xbb, 0xbf, (byte)'h', (byte)'i' });
            }
            using (Stream s = archive.CreateEntry("assets/Configs/plain.txt").Open())
            {
                s.Write(Encoding.UTF8.GetBytes("plain"));
            }
        }
        string shipped = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
        // The original value is kept so that the finally block can restore it even if an assertion
        // fails.
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", zip);
        try
        {
            ResourceMgr.Instance.Dispose();
            ResourceMgr.Instance.InitApk();
            Assert.Equal("hi"u8.ToArray(), ResourceMgr.Instance.ReadBytes("Configs/bom.txt"));
            Assert.Equal("plain"u8.ToArray(), ResourceMgr.Instance.ReadBytes("Configs/plain.txt"));
            Assert.Null(ResourceMgr.Instance.ReadBytes("Configs/name.txt"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", shipped);
            ResourceMgr.Instance.Dispose();
            // Reloading after the restore makes later tests read the shipped package again, not
            // this temporary zip.
            ResourceMgr.Instance.InitApk();
            File.Delete(zip);
        }
    }

    [Fact]
    public void AFileInTheLocalPatchFolderWinsOverThePackages()
    {
        GameScene.Start();
        string patch = Path.Combine(ResourcePathUtil.LocalPatchPath, "Configs", "name.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(patch));
        File.WriteAllBytes(patch, new byte[] { 0xef, 0xbb, 0xbf, (byte)'P' });
        try
        {
            Assert.Equal("P"u8.ToArray(), ResourceMgr.Instance.ReadBytes("Configs/name.txt"));
        }
        finally
        {
            File.Delete(patch);
        }
        // Once the patch file is gone the same path reads from the package again, so nothing is
        // kept from the patched read.
        Assert.NotEqual("P"u8.ToArray(), ResourceMgr.Instance.ReadBytes("Configs/name.txt"));
    }
}
