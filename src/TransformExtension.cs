using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// The transform as its RectTransform; null for an object without one.
    /// </summary>
    public static RectTransform rectTransform(this Transform trans)
    {
        return trans as RectTransform;
    }
}
