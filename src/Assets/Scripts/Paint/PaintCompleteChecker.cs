/*
 * Measures how much of a shape has been painted by tracking which ScribbleCheckData points have
 * lain under the brush. Call Drawing for each pointer position during a stroke and EndDraw when
 * the stroke ends. Progress is the covered fraction.
 */
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    public ScribbleCheckData checkData;

    private bool[] m_covered;
    private int m_coveredCount;
    private Vector2 m_lastPos;
    private bool m_isDrawing;

    public float Progress
    {
        get { return checkData.checkPoints.Count == 0 ? 0 : m_coveredCount / (float)checkData.checkPoints.Count; }
    }

    // marks the check points under the brush, along the stroke since the last point
    public void Drawing(Vector3 screenPos, Camera camera, bool isEraser)
    {
        // The coverage state is rebuilt, and progress reset to zero, whenever the number of check
        // points changes.
        if (m_covered == null || m_covered.Length != checkData.checkPoints.Count)
        {
            m_covered = new bool[checkData.checkPoints.Count];
            m_coveredCount = 0;
        }
        Vector2 pos = transform.InverseTransformPoint((camera != null ? camera : Camera.main).ScreenToWorldPoint(screenPos));
        // Each call covers the segment from the previous position, so fast strokes leave no gaps;
        // the first call of a stroke tests a single point.
        Vector2 from = m_isDrawing ? m_lastPos : pos;
        // This needs a RenderTexturePainter on the same object. Check points and radius are
        // compared in this transform's local space.
        float radius = GetComponent<RenderTexturePainter>().brushRadius;
        for (int i = 0; i < m_covered.Length; i++)
        {
            // Only points in the opposite state flip, so each point counts once. For example, with
            // 50 points and 10 covered, erasing over 3 of them gives 7/50 = 0.14.
            if (m_covered[i] == isEraser && DistanceToSegment(checkData.checkPoints[i], from, pos) <= radius)
            {
                m_covered[i] = !isEraser;
                m_coveredCount += isEraser ? -1 : 1;
            }
        }
        m_lastPos = pos;
        m_isDrawing = true;
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    public static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float lengthSqr = ab.x * ab.x + ab.y * ab.y;
        // t is p projected onto ab and clamped to 0..1. For p=(1,1), a=(0,0) and b=(2,0), t is 0.5
        // and the distance is 1. A zero-length segment measures from a.
        float t = lengthSqr > 0 ? Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / lengthSqr) : 0;
        return Vector2.Distance(p, a + ab * t);
    }
}
