using UnityEngine;

public static class GameObjectUtil
{
    /// <summary>
    /// Copies the prefab, activates the copy and puts it under parent with a reset local
    /// transform.
    /// </summary>
    public static GameObject CreateItem(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab);
        go.SetActive(true);
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        return go;
    }
}
