/*
 * Builds the dress-up view from the makeup results. Init may replace the character model with a
 * saved copy. A coroutine then moves the painted face, eyelash painter and hair objects from the
 * makeup view onto the character's bones. It also creates lipstick sprites masked by the lipstick
 * painters' render textures. The animator is disabled in Awake and only turned on again after this
 * attachment, when it plays "kylie_dressup_breath". Part lookups use fixed paths under a child
 * named "kylie002".
 */
using UnityEngine;
using System.Collections;

public class MakeupDressViewController : MonoBehaviour
{
    public Transform kylie;
    private KylieDressup m_kylieDressup;

    public Shader spriteMask;

    public KylieDressup kylieDressup {
        get {
            return m_kylieDressup;
        }
    }

    private void Awake()
    {
        // The animator stays off until ShowMakeup has attached all the parts.
        Animator kylieAnimator = kylie.GetComponentInChildren<Animator>();
        kylieAnimator.enabled = false;
    }

    /// <summary>
    /// This must be called while the object is active, because StartCoroutine fails on an inactive
    /// object. ShowDressView activates the object first.
    /// </summary>
    public void Init()
    {
        if (GameManager.Instance.savedKylie != null)
        {
            // DestroyImmediate removes the old model at once. Otherwise the GetComponentInChildren
            // call below could still find the old KylieDressup. The copy is given the same name,
            // so every "kylie002/..." path now resolves to it.
            DestroyImmediate(kylie.Find("kylie002").gameObject);
            GameObject k = Instantiate(GameManager.Instance.savedKylie);
            // Assigning parent keeps the world pose, so the local transform is reset to identity
            // afterwards.
            k.transform.parent = kylie;
            k.name = "kylie002";
            k.SetActive(true);

            k.transform.localScale = Vector3.one;
            k.transform.localRotation = Quaternion.identity;
            k.transform.localPosition = Vector3.zero;
        }
        m_kylieDressup = kylie.GetComponentInChildren<KylieDressup>();

        StartCoroutine(ShowMakeup());
    }

    IEnumerator ShowMakeup()
    {
        yield return new WaitForEndOfFrame();

        ShowFacepaint();
        ShowLipstick();
        ShowEyelash();
        ShowHair();

        if (m_kylieDressup)
        {
            m_kylieDressup.ShowDefaultDress();
        }

        Animator kylieAnimator = kylie.GetComponentInChildren<Animator>();
        kylieAnimator.enabled = true;
        kylieAnimator.Play("kylie_dressup_breath");

        // Pimples are removed only after the dress and animation are set up. Destroy is deferred
        // to the end of the frame.
        if (m_kylieDressup && m_kylieDressup.pimples)
        {
            Destroy(m_kylieDressup.pimples.gameObject);
        }
    }

    private void ShowFacepaint()
    {
        // Only the first face painter's isInited is checked, and its parent object is what moves
        // onto the face bone.
        if (MakeupManager.Instance.viewController.facePainters[0].isInited)
        {
            Transform face = kylie.Find("kylie002/root/body/face/face/face");
            Transform faceTransform = MakeupManager.Instance.viewController.facePainters[0].transform.parent;
            faceTransform.transform.parent = face;
            faceTransform.localPosition = new Vector3(0f, -0.077f, -0.0001f);
            faceTransform.localScale = Vector3.one * 0.45f;
            faceTransform.localRotation = Quaternion.identity;
        }

    }

    private void ShowLipstick()
    {
        if (MakeupManager.Instance.viewController.lipstickBottomPainter.isInited)
        {

            Transform mouthBottomParent = kylie.Find("kylie002/root/body/face/mouth/mouth1_d");
            GameObject mouthBottomGo = null;

            // One material is shared by all sprites of the lower lip. The painter's render texture
            // is bound as _AlphaTex on a material made from spriteMask.
            Material bottomMat = new Material(spriteMask);
            bottomMat.SetTexture("_AlphaTex", MakeupManager.Instance.viewController.lipstickBottomPainter.renderTexture);

            // Each child of the mouth group gets its own sprite, loaded from a folder numbered
            // from 1. For example, child index 2 loads "Makeup/mouth/mouth3/<source texture
            // name>.png".
            for (int i = 0; i < mouthBottomParent.childCount; i++)
            {
                mouthBottomGo = new GameObject("lisptick");
                mouthBottomGo.transform.parent = mouthBottomParent.GetChild(i);

                mouthBottomGo.transform.localPosition = new Vector3(0f, -0.11f, -0.0001f);
                mouthBottomGo.transform.localScale = Vector3.one * 0.46f;
                mouthBottomGo.transform.localRotation = Quaternion.identity;

                SpriteRenderer spriteRender = mouthBottomGo.AddComponent<SpriteRenderer>();
                spriteRender.material = bottomMat;

                string p = "Makeup/mouth/mouth" + (i + 1) + "/" + MakeupManager.Instance.viewController.lipstickBottomPainter.sourceTex.name + ".png";

                // The sprite arrives asynchronously. Until LoadSprite finishes, the renderer has
                // no sprite and draws nothing.
                StartCoroutine(LoadSprite(p, spriteRender));
            }
        }

        if (MakeupManager.Instance.viewController.lipstickUpPainter.isInited)
        {

            Transform mouthUpParent = kylie.Find("kylie002/root/body/face/mouth/mouth1_u");

            GameObject mouthUpGo = null;

            Material upMat = new Material(spriteMask);
            upMat.SetTexture("_AlphaTex", MakeupManager.Instance.viewController.lipstickUpPainter.renderTexture);

            for (int i = 0; i < mouthUpParent.childCount; i++)
            {
                mouthUpGo = new GameObject("lisptick");
                mouthUpGo.transform.parent = mouthUpParent.GetChild(i);

                mouthUpGo.transform.localPosition = new Vector3(0f, -0.185f, -0.0001f);
                // The third upper-lip child sits lower, at y -0.2 instead of -0.185.
                if (i == 2)
                {
                    mouthUpGo.transform.localPosition = new Vector3(0f, -0.2f, -0.0001f);
                }

                mouthUpGo.transform.localScale = Vector3.one * 0.46f;
                mouthUpGo.transform.localRotation = Quaternion.identity;

                SpriteRenderer spriteRender = mouthUpGo.AddComponent<SpriteRenderer>();
                spriteRender.material = upMat;

                string p = "Makeup/mouth/mouth" + (i + 1) + "/" + MakeupManager.Instance.viewController.lipstickUpPainter.sourceTex.name + ".png";

                StartCoroutine(LoadSprite(p, spriteRender));
            }
        }
    }

    private void ShowHair() 
    {
        // Only hair_front's sprite is tested, but both the front and back hair are moved. Each
        // takes its pose from the model's own hair pivot, and that pivot is then hidden.
        if (MakeupManager.Instance.viewController.hair_front.sprite != null)
        {
            Transform trans_hair_below = kylie.Find("kylie002/root/body/face/hair_below");
            Transform pivot2 = trans_hair_below.Find("hair_below");
            Transform trans_hair_back = MakeupManager.Instance.viewController.hair_back.transform;
            trans_hair_back.parent = trans_hair_below;
            trans_hair_back.localScale = Vector3.one;
            trans_hair_back.localPosition = pivot2.localPosition;
            trans_hair_back.localRotation = pivot2.localRotation;
            pivot2.gameObject.SetActive(false);

            Transform trans_hair = kylie.Find("kylie002/root/body/face/hair");
            Transform pivot1 = trans_hair.Find("hair");
            Transform trans_hair_front = MakeupManager.Instance.viewController.hair_front.transform;
            trans_hair_front.parent = trans_hair;
            trans_hair_front.localScale = Vector3.one;
            Vector3 pivot1FrontTrans = pivot1.localPosition;
            // The front hair keeps the pivot's y and z, but its x is fixed at -0.2.
            pivot1FrontTrans.x = -0.2f;
            trans_hair_front.localPosition = pivot1FrontTrans;
            trans_hair_front.localRotation = pivot1.localRotation; 
            pivot1.gameObject.SetActive(false);
        }
    }

    private void ShowEyelash()
    {
        // The eyelash painter moves only if a brush has been selected and its painter has been
        // initialised.
        if (MakeupManager.Instance.uiController.currentEyelashBursh != null)
        {
            Transform eyelash_trans = kylie.Find("kylie002/root/body/face/lash/lash");
            RenderTexturePainter painter = MakeupManager.Instance.uiController.currentEyelashBursh.painterCanvas;
            if (painter.isInited)
            {
                painter.transform.parent = eyelash_trans;
                painter.transform.localPosition = new Vector3(-0.005f, 0.023f, -0.0001f);
                painter.transform.localScale = Vector3.one * 0.39f;
                painter.transform.localRotation = Quaternion.identity;
            }
        }

    }

    /// <summary>
    /// Loads a PNG from streaming assets into the given renderer as a sprite with a centred pivot
    /// at 100 pixels per unit. On a load error the renderer is left unchanged. The request is
    /// always disposed.
    /// </summary>
    IEnumerator LoadSprite(string url, SpriteRenderer render)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                // Clamp stops edge pixels from wrapping around and sampling the opposite border.
                tex.wrapMode = TextureWrapMode.Clamp;
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f);
                render.sprite = sp;
            }
        }

        www.Dispose();
    }
}
