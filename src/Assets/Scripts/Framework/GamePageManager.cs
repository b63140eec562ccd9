/*
 * Abstract base for a game page. Start registers the page as gamePageInstance, subscribes to
 * "event_unlock_content" and loads the preload assets one request at a time, in list order, into
 * the shared sprite or texture caches. Then it calls Init and sets isInited, which lets Loading
 * fade out, and calls OnLoadingRemoved once Loading.current is null. A subclass that overrides
 * Start must call base.Start, or none of this happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public List<Asset> preloadAssets = new List<Asset>();

    protected string[] sounds;
    protected int randCount = 1;

    private bool m_isInited;
    private int m_soundCount;

    public bool isInited { get { return m_isInited; } }

    protected virtual void Start()
    {
        gamePageInstance = this;
        Messenger.AddListener("event_unlock_content", OnUnlockAds);
        StartPreLoad();
    }

    /// <summary>
    /// Call this before PreLoad starts or after it has finished; adding while its foreach is
    /// suspended makes the next MoveNext throw.
    /// </summary>
    public void AddPreloadAssets(List<Asset> assets)
    {
        preloadAssets.AddRange(assets);
    }

    public virtual void StartPreLoad()
    {
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad()
    {
        foreach (Asset asset in preloadAssets)
        {
            WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.textureNonReadable;
                if (asset.type == AssetType.Sprite)
                {
                    // The sprite covers the whole texture at 100 pixels per unit. A failed request
                    // is only logged, so that path never gets a cache key.
                    cacheSprite[asset.path] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), asset.pivot, 100, 0, asset.meshType);
                }
                else
                {
                    cacheTexture2D[asset.path] = tex;
                }
            }
            else
            {
                Debug.Log(www.error);
            }
            www.Dispose();
        }

        Init();
        m_isInited = true;

        // The do-while always yields at least one frame, even when no loading screen exists.
        do
        {
            yield return null;
        }
        while (Loading.current != null);

        OnLoadingRemoved();
    }

    protected abstract void Init();

    protected abstract void OnLoadingRemoved();

    protected virtual void OnUnlockAds()
    {
    }

    public void PlayRandomSound()
    {
        if (sounds == null || sounds.Length == 0)
        {
            return;
        }
        m_soundCount++;
        // Plays only on every randCount-th call: with randCount 3, calls 3, 6 and 9 play. The int
        // Random.Range excludes its upper bound, so every entry of sounds can be picked.
        if (m_soundCount % randCount == 0)
        {
            AudioManager.Instance.PlaySoundEffect("InGame/" + sounds[Random.Range(0, sounds.Length)]);
        }
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockAds);
    }
}
