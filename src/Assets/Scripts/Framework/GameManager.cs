/*
 * Keeps game-wide choices in a singleton that is created lazily and survives scene loads: dialog
 * tint colours, two GameObject references, the party options picked so far as indices, and the
 * sprites chosen during dress-up. For the indices, -1 means nothing picked. Values stay until
 * ResetParty or RemoveDressupCacheIcons clears them.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager m_instance;

    [Header("Dialog")]
    public Color32 kylieDialogColor = new Color32(255, 214, 226, 255);
    public Color32 nikiDialogColor = new Color32(204, 230, 255, 255);
    public Color32 kylieDialogColorAZero = new Color32(255, 214, 226, 0);

    [Header("Kylie")]
    public GameObject savedKylie;
    public GameObject makeupKylie;

    [Header("Party")]
    public int soundIndex = -1;
    public int balloon1Index = -1;
    public int balloon2Index = -1;
    public int balloon3Index = -1;
    public int lightingIndex = -1;
    public int partyTitleIndex = -1;
    public int decoraIndex = -1;
    public int lineIndex = -1;

    [Header("Dressup")]
    public Sprite clothTopIcon;
    public Sprite clothBottomIcon;
    public Sprite clothSkirtIcon;
    public Sprite headwearIcon;
    public Sprite handwearIcon;
    public Sprite necklaceIcon;
    public Sprite shoeIcon;

    /// <summary>
    /// Only this getter assigns m_instance, so a GameManager placed in a scene is not the one
    /// returned. The first read creates a new object named GameManager.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("GameManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<GameManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Puts every party index back to -1, the no-choice value the fields start with.
    /// </summary>
    public void ResetParty()
    {
        soundIndex = -1;
        balloon1Index = -1;
        balloon2Index = -1;
        balloon3Index = -1;
        lightingIndex = -1;
        partyTitleIndex = -1;
        decoraIndex = -1;
        lineIndex = -1;
    }

    /// <summary>
    /// Clears the references only and does not destroy the sprites.
    /// </summary>
    public void RemoveDressupCacheIcons()
    {
        clothTopIcon = null;
        clothBottomIcon = null;
        clothSkirtIcon = null;
        headwearIcon = null;
        handwearIcon = null;
        necklaceIcon = null;
        shoeIcon = null;
    }
}
