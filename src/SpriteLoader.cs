/*
 * Loads sprite sheets from Resources, caches each by collection name, and finds a sprite by its
 * name inside the cached sheet.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SpriteLoader
{
    private static Dictionary<string, Sprite[]> SpriteData = new Dictionary<string, Sprite[]>();

    public static Sprite GetSpriteFromSheet(string CollectionName, string SpriteName)
    {
        Sprite[] _spriteData;
        if (SpriteData.TryGetValue(CollectionName, out _spriteData) == false)
        {
            // The path repeats the name, so "Tiles" loads "Tiles/Tiles". An empty result is cached
            // as well and is not reloaded.
            SpriteData.Add(CollectionName, Resources.LoadAll<Sprite>(CollectionName + "/" + CollectionName));
            SpriteData.TryGetValue(CollectionName, out _spriteData);
        }
        // Returns null when no sprite has that name; SingleOrDefault throws if two share it.
        return _spriteData.SingleOrDefault(item => item.name == SpriteName.ToString());
    }

}
