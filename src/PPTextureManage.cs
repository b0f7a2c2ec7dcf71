/*
 * Loads the sprites of a resource folder once (Resources.LoadAll) and hands them out by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PPTextureManage
{
    private static PPTextureManage _instance;
    private Dictionary<string, Dictionary<string, Sprite>> _atlases = new Dictionary<string, Dictionary<string, Sprite>>();

    public static PPTextureManage getInstance()
    {
        if (_instance == null)
        {
            _instance = new PPTextureManage();
        }
        return _instance;
    }

    /// <summary>
    /// Returns the sprite called name from the folder at path; a missing one logs a warning and
    /// gives null.
    /// </summary>
    public Sprite LoadAtlasSprite(string path, string name)
    {
        Dictionary<string, Sprite> sprites;
        if (!_atlases.TryGetValue(path, out sprites))
        {
            sprites = new Dictionary<string, Sprite>();
            Sprite[] loaded = Resources.LoadAll<Sprite>(path);
            if (loaded != null)
            {
                foreach (Sprite sprite in loaded)
                {
                    sprites[sprite.name] = sprite;
                }
            }
            _atlases[path] = sprites;
        }
        Sprite result;
        if (!sprites.TryGetValue(name, out result))
        {
            Debug.LogWarning("PPTextureManage: no sprite " + name + " in " + path);
            return null;
        }
        return result;
    }
}
