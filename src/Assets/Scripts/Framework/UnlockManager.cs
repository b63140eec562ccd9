/*
 * Lazily created singleton that keeps unlock progress in PlayerPrefs: the map level, which
 * defaults to 1, plus flags stored as 1 for the full version, for all content and for each
 * unlocked map scene id. Every write calls PlayerPrefs.Save at once, so progress is stored
 * immediately.
 */
using UnityEngine;

public class UnlockManager
{
    private static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("MapLevel", 1);
    }

    public void SetMapLevel(int level)
    {
        Save("MapLevel", level);
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt("FullVersion", 0) == 1;
    }

    public void SaveUnlockFullVersion()
    {
        Save("FullVersion", 1);
    }

    public bool GetUnlockAllContent()
    {
        return PlayerPrefs.GetInt("AllContent", 0) == 1;
    }

    public void SaveUnlockAllContent()
    {
        Save("AllContent", 1);
    }

    public void SaveMapSceneUnlocked(string id)
    {
        Save("MapScene_" + id, 1);
    }

    private void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
