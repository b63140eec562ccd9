/*
 * Records painting as a grid of boolean cells and turns screen positions into strokes on that
 * grid. Init must run first, either called directly or from Start when isAutoInit is set. It sizes
 * the grid from the source texture or the canvas fields, creates the render texture and material,
 * puts the material on the MeshRenderer and registers the painter in a static table keyed by its
 * texture; ClickDraw finds other painters through that table. Drawing joins each point to the one
 * before until EndDraw, coverage reports the painted share, and Dispose undoes the registration.
 */
using System.Collections.Generic;
using UnityEngine;

// The paint canvas: a mask of painted cells over its rectangle, one cell for every few pixels of the canvas.
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        Scribble
    }

    /// <summary>
    /// Side of one cell in canvas pixels: a 512 by 512 canvas gives 128 by 128 cells.
    /// </summary>
    private const int CellSize = 4;
    /// <summary>
    /// Canvas pixels per local unit, used to turn cell and brush sizes into the object's local
    /// space.
    /// </summary>
    private const float PixelsPerUnit = 100;
    /// <summary>
    /// Shared by all painters: Init adds an entry and Dispose removes it.
    /// </summary>
    private static Dictionary<RenderTexture, RenderTexturePainter> m_painters = new Dictionary<RenderTexture, RenderTexturePainter>();

    public PaintType paintType = PaintType.Scribble;
    public Texture2D sourceTex;
    public Texture2D penTex;
    public float brushScale = 1;
    public bool isEraser;
    public bool useSourceTexSize = true;
    public int canvasWidth = 512;
    public int canvasHeight = 512;
    public string sortingLayer = "Default";
    public int sortingOrder;
    public Shader paintShader;
    public Shader scribbleShader;
    public bool isAutoInit;
    public bool isAutoDestroy = true;

    private bool m_isInited;
    private RenderTexture m_renderTexture;
    private Material m_canvasMat;
    private bool[] m_mask;
    private int m_columns;
    private int m_rows;
    private Vector2 m_lastPos;
    private bool m_isDrawing;
    private Color m_penColor = Color.white;
    private Color m_canvasColor = Color.white;

    public bool isInited { get { return m_isInited; } }
    public RenderTexture renderTexture { get { return m_renderTexture; } }
    public Material canvasMat { get { return m_canvasMat; } }

    // brush radius in the canvas' local units
    public float brushRadius
    {
        // With a 64 pixel wide pen and brushScale 1 the radius is 64 * 1 * 0.5 / 100 = 0.32 units;
        // without a pen, a width of 32 gives 0.16.
        get { return (penTex != null ? penTex.width : 32) * brushScale * 0.5f / PixelsPerUnit; }
    }

    // share of the canvas that is painted
    public float coverage
    {
        get
        {
            if (!m_isInited)
            {
                return 0;
            }
            int count = 0;
            foreach (bool cell in m_mask)
            {
                count += cell ? 1 : 0;
            }
            // Init always makes at least one cell, so the division cannot be by zero; for example,
            // 4096 painted cells of 16384 gives 0.25.
            return count / (float)m_mask.Length;
        }
    }

    void Start()
    {
        if (isAutoInit && !m_isInited)
        {
            Init();
        }
    }

    public void Init()
    {
        // The source texture's size is used only when useSourceTexSize is set and a texture is
        // assigned; otherwise canvasWidth and canvasHeight are used.
        int width = useSourceTexSize && sourceTex != null ? sourceTex.width : canvasWidth;
        int height = useSourceTexSize && sourceTex != null ? sourceTex.height : canvasHeight;
        // Integer division drops leftover pixels: a width of 130 gives 32 columns. Max keeps one
        // cell for canvases narrower than 4 pixels.
        m_columns = Mathf.Max(1, width / CellSize);
        m_rows = Mathf.Max(1, height / CellSize);
        m_mask = new bool[m_columns * m_rows];
        m_renderTexture = new RenderTexture(width, height, 0);
        m_painters[m_renderTexture] = this;
        // Destroys the material made by an earlier Init before it is replaced.
        if (m_canvasMat != null)
        {
            Destroy(m_canvasMat);
        }
        m_canvasMat = new Material(paintType == PaintType.Scribble ? scribbleShader : paintShader);
        m_canvasMat.SetTexture("_SourceTex", sourceTex);
        m_canvasMat.mainTexture = m_renderTexture;

        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        meshRenderer.sharedMaterial = m_canvasMat;
        meshRenderer.sortingLayerName = sortingLayer;
        meshRenderer.sortingOrder = sortingOrder;
        m_isInited = true;
    }

    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        if (!m_isInited)
        {
            return;
        }
        Vector2 pos = ToLocal(screenPos, camera);
        // The first point of a stroke is stamped as a dot, because from and to are the same; later
        // points draw a segment from the last point, so a fast move leaves no gaps.
        Stroke(m_isDrawing ? m_lastPos : pos, pos, brushRadius, !isEraser);
        m_lastPos = pos;
        m_isDrawing = true;
    }

    // stamps another painter's canvas onto this one where it lies
    public void ClickDraw(Vector3 screenPos, Camera camera, RenderTexture source, Material sourceMat)
    {
        RenderTexturePainter other;
        if (!m_isInited || source == null || !m_painters.TryGetValue(source, out other) || !other.m_isInited)
        {
            return;
        }
        // Each painted cell of the other canvas is taken through world space into this canvas's
        // local space and stamped with a radius of one cell (4 / 100 = 0.04 units), so the two
        // canvases may differ in position, scale or rotation.
        for (int i = 0; i < other.m_mask.Length; i++)
        {
            if (other.m_mask[i])
            {
                Vector3 world = other.transform.TransformPoint(other.CellCenter(i));
                Paint(transform.InverseTransformPoint(world), CellSize / PixelsPerUnit, !isEraser);
            }
        }
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    // an eraser starts from the whole layer, a pen from an empty canvas
    public void ResetCanvas()
    {
        if (m_isInited)
        {
            System.Array.Fill(m_mask, isEraser);
        }
        m_isDrawing = false;
    }

    public void SetSourceTexture(Texture2D tex)
    {
        sourceTex = tex;
        if (m_canvasMat != null)
        {
            m_canvasMat.SetTexture("_SourceTex", tex);
        }
    }

    public void SetPenColor(Color color)
    {
        m_penColor = color;
    }

    public void SetCanvasColor(Color color)
    {
        m_canvasColor = color;
    }

    public void SetIsEraser(bool value)
    {
        isEraser = value;
    }

    /// <summary>
    /// Only this call pushes _Color to the material; SetCanvasColor just stores the colour until
    /// then.
    /// </summary>
    public void SetCanvasAlpha(float alpha)
    {
        m_canvasColor.a = alpha;
        if (m_canvasMat != null)
        {
            m_canvasMat.SetVector("_Color", new Vector4(m_canvasColor.r, m_canvasColor.g, m_canvasColor.b, alpha));
        }
    }

    /// <summary>
    /// Leaves the material for OnDestroy. Afterwards isInited is false, so Drawing, ClickDraw and
    /// coverage do nothing until Init runs again.
    /// </summary>
    public void Dispose()
    {
        if (m_renderTexture != null)
        {
            m_painters.Remove(m_renderTexture);
            Destroy(m_renderTexture);
        }
        m_renderTexture = null;
        m_mask = null;
        m_isInited = false;
    }

    void OnDestroy()
    {
        // With isAutoDestroy off, the texture and its table entry stay until Dispose is called
        // directly.
        if (isAutoDestroy)
        {
            Dispose();
        }
        if (m_canvasMat != null)
        {
            Destroy(m_canvasMat);
        }
    }

    Vector2 ToLocal(Vector3 screenPos, Camera camera)
    {
        // Falls back to Camera.main. ScreenToWorldPoint reads the screen z as the distance from
        // the camera, and the local z is dropped when the result becomes a Vector2.
        return transform.InverseTransformPoint((camera != null ? camera : Camera.main).ScreenToWorldPoint(screenPos));
    }

    Vector2 CellCenter(int index)
    {
        // Cells are centred on the object's origin. With 128 columns, index 0 has x = 0.5 * 4 -
        // 128 * 4 * 0.5 = -254 pixels, or -2.54 units. The row is index / columns, so y grows with
        // the index.
        float x = (index % m_columns + 0.5f) * CellSize - m_columns * CellSize * 0.5f;
        float y = (index / m_columns + 0.5f) * CellSize - m_rows * CellSize * 0.5f;
        return new Vector2(x, y) / PixelsPerUnit;
    }

    void Stroke(Vector2 from, Vector2 to, float radius, bool value)
    {
        for (int i = 0; i < m_mask.Length; i++)
        {
            // Each call tests every cell, so its cost grows with the whole grid. A cell whose
            // distance from the segment, as DistanceToSegment gives it, is within radius takes
            // value: true paints and false erases.
            if (PaintCompleteChecker.DistanceToSegment(CellCenter(i), from, to) <= radius)
            {
                m_mask[i] = value;
            }
        }
    }

    void Paint(Vector2 at, float radius, bool value)
    {
        // A dot is drawn as a segment of zero length.
        Stroke(at, at, radius, value);
    }
}
