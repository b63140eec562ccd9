/*
 * Base for page managers. It describes a preloadable image (path, sprite pivot, sprite or plain
 * texture, mesh type) and holds static dictionaries that every page manager shares and that keep
 * their contents across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePageManager : MonoBehaviour
{
    public enum AssetType
    {
        Sprite,
        Texture2D
    }

    [System.Serializable]
    public class Asset
    {
        public string path;
        public Vector2 pivot = Vector2.one * 0.5f;
        public AssetType type;
        public SpriteMeshType meshType;
    }

    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();
    public static Dictionary<string, Sprite> cacheSprite = new Dictionary<string, Sprite>();
    public static Dictionary<string, Texture2D> cacheTexture2D = new Dictionary<string, Texture2D>();
}
