/*
 * Gives the main orthographic camera's visible width in world units.
 */
using UnityEngine;

public static class Native2dScreenUtil
{
    public static float GetScreenWidth()
    {
        return Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
    }
}
