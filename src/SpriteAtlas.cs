using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 贴图集，按贴图名取贴图
/// </summary>
public class SpriteAtlas : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();

    /// <summary>
    /// Returns null when no sprite has that name.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            if (sprites[i].name == name)
            {
                return sprites[i];
            }
        }
        return null;
    }
}
