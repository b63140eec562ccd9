/*
 * Asset listing the check points that PaintCompleteChecker measures coverage against.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScribbleCheckData : ScriptableObject
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize;
}
