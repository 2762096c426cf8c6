/*
 * Builds the paths ResourceMgr uses: GetAssetPath maps a relative path to its entry in the package
 * archive, and the properties read Unity's storage folders once and cache them.
 */
using System;

public static class ResourcePathUtil
{
    public static string GetAssetPath(string path)
    {
        // For example, "Configs/army.csv" becomes "assets/Configs/army.csv".
        return "assets/" + path;
    }

    public static string GetFilePathInPackage(string path)
    {
        throw new NotSupportedException();
    }

    private static string _PersistentDataPath;
    public static string PersistentDataPath
    {
        get
        {
            if (_PersistentDataPath == null)
                _PersistentDataPath = UnityEngine.Application.persistentDataPath;
            return _PersistentDataPath;
        }
    }

    private static string _StreamingAssetsPath;
    public static string StreamingAssetsPath
    {
        get
        {
            if (_StreamingAssetsPath == null)
                _StreamingAssetsPath = UnityEngine.Application.streamingAssetsPath;
            return _StreamingAssetsPath;
        }
    }

    private static string _LocalPatchPath;
    public static string LocalPatchPath
    {
        get
        {
            if (_LocalPatchPath == null)
            {
                // Patched files live in a LocalPatch folder under the persistent data path, which
                // can be written at runtime.
                _LocalPatchPath = PersistentDataPath + "/" + "LocalPatch";
            }
            return _LocalPatchPath;
        }
    }

}
