/*
 * Holds the makeup scene's character visuals and the callbacks for each makeup step. Init fills
 * the highlight and foundation layers from the preloaded sprite and texture caches. The eyelash
 * and lipstick painters are initialised on demand, and their cache entries are then set to null.
 * Tool callbacks advance the steps: the cotton tool clears pimple points until the counter reaches
 * zero, and the foundation and highlight brushes raise a layer's alpha while fading the painter
 * canvas. Each finished step returns the tool and shows a fixed tool page through MakeupManager's
 * UI controller.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MakeupViewController : MonoBehaviour
{
    public Transform kylieScaleTransform;
    public SpriteRenderer kylieEye;
    public Transform cottectPrefab;
    public SpriteRenderer highLightLine;
    public SpriteRenderer highLight;
    public RenderTexturePainter highLightPainter;
    public SpriteRenderer foundationLine;
    public SpriteRenderer foundation;
    public RenderTexturePainter foundationPainter;
    /// <summary>
    /// Starts at 4 in Start and drops by one as each cotton mark finishes fading.
    /// </summary>
    private int m_removePimpleCount;
    public RenderTexturePainter[] eyelashPainters;
    public RenderTexturePainter lipstickUpPainter;
    public RenderTexturePainter lipstickBottomPainter;
    public RenderTexturePainter[] facePainters;
    public SpriteRenderer hair;
    public SpriteRenderer hair_front;
    public SpriteRenderer hair_back;
    public ParticleSystem replaceParticle;

    void Start()
    {
        m_removePimpleCount = 4;
    }

    public void Init()
    {
        highLightLine.sprite = BasePageManager.cacheSprite["Makeup/HighLightLine.png"];
        highLight.sprite = BasePageManager.cacheSprite["Makeup/HighLight1.png"];
        highLightPainter.sourceTex = BasePageManager.cacheTexture2D["Makeup/HighLight.png"];
        highLightPainter.Init();
        
        foundationLine.sprite = BasePageManager.cacheSprite["Makeup/FoundationLine.png"];
        foundation.sprite = BasePageManager.cacheSprite["Makeup/Foundation1.png"];
        foundationPainter.sourceTex = BasePageManager.cacheTexture2D["Makeup/Foundation.png"];
        foundationPainter.Init();
    }

    public void InitEyelashPainters()
    {
        for(int i = 0; i < eyelashPainters.Length; i++)
        {
            if(!eyelashPainters[i].isInited)
            {
                // Painter i reads "Makeup/eyelash/(i+1)_1.png", so eyelashPainters[0] uses
                // "Makeup/eyelash/1_1.png".
                eyelashPainters[i].sourceTex = BasePageManager.cacheTexture2D["Makeup/eyelash/" + (i+1) + "_1.png"];
                eyelashPainters[i].Init();

                // The entry is nulled after use; the isInited check keeps later calls from reading
                // it again.
                BasePageManager.cacheTexture2D["Makeup/eyelash/" + (i+1) + "_1.png"] = null;
            }
        }
    }

    public void InitLipstickPainters()
    {
        if(!lipstickUpPainter.isInited)
        {
            lipstickUpPainter.sourceTex = BasePageManager.cacheTexture2D["Makeup/mouth/mouth1/1u.png"];
            lipstickUpPainter.sourceTex.name = "1u";
            lipstickUpPainter.Init();

            lipstickBottomPainter.sourceTex = BasePageManager.cacheTexture2D["Makeup/mouth/mouth1/1d.png"];
            lipstickBottomPainter.sourceTex.name = "1d";
            lipstickBottomPainter.Init();

            // Both entries are nulled only inside the isInited branch, so repeat calls never look
            // them up.
            BasePageManager.cacheTexture2D["Makeup/mouth/mouth1/1u.png"] = null;
            BasePageManager.cacheTexture2D["Makeup/mouth/mouth1/1d.png"] = null;
        }
    }

    public void ZoomInKylie()
    {
        // Scales to 0.85 over 0.75 s with an OutBack ease; ZoomOutKylie returns to 1.
        kylieScaleTransform.DOScale(0.85f, 0.75f).SetEase(Ease.OutBack);
    }

    public void ZoomOutKylie()
    {
        kylieScaleTransform.DOScale(1.0f, 0.75f).SetEase(Ease.OutBack);
    }

    public void ShowFoundationLineTip()
    {
        foundationLine.DOKill();
        // A loop count of -1 with Yoyo pulses the line forever until RemoveFoundationLineTip kills
        // the tween.
        foundationLine.DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void RemoveFoundationLineTip()
    {
        foundationLine.DOKill();
        // The line object is destroyed after a 0.2 s fade, so ShowFoundationLineTip cannot be used
        // after this.
        foundationLine.DOFade(0f, 0.2f).OnComplete(() => {Destroy(foundationLine.gameObject);});
    }

    public void ShowHighLightLineTip()
    {
        highLightLine.DOKill();
        highLightLine.DOFade(1f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void RemoveHighLightLineTip()
    {
        highLightLine.DOKill();
        highLightLine.DOFade(0f, 0.2f).OnComplete(() => {Destroy(highLightLine.gameObject);});
    }

    public void KylieOpenEye()
    {
        // The check also covers the case where DisableEyeAnim has already destroyed the eye
        // object.
        if(kylieEye)
        {
            // Opening hides the still sprite and lets the Animator run; kylieCloseEye does the
            // reverse.
            kylieEye.enabled = false;
            kylieEye.GetComponent<Animator>().enabled = true;
        }
    }

    public void kylieCloseEye()
    {
        if(kylieEye)
        {
            kylieEye.GetComponent<Animator>().enabled = false;
            kylieEye.enabled = true;
        }
    }

    public void DisableEyeAnim()
    {
        if(kylieEye)
        {
            Destroy(kylieEye.gameObject);
        }
    }

    public void OnCottectTool(CollisionTriggerTool tool)
    {
        // Does nothing unless the tool is touching a collider.
        if(tool.currentCollider)
        {
            if(cottectPrefab)
            {
                AudioManager.Instance.PlaySoundEffect("Tools/ointment_use");

                Transform cottect = GameObject.Instantiate(cottectPrefab);
                cottect.parent = tool.currentCollider.transform.parent;
                cottect.localPosition = tool.currentCollider.transform.localPosition;

                SpriteRenderer sr = cottect.GetComponent<SpriteRenderer>();

                // The mark grows from zero to prefab scale in 0.5 s, starts fading at 1 s and is
                // gone at 1.5 s.
                cottect.localScale = Vector3.zero;
                cottect.DOScale(cottectPrefab.localScale, 0.5f);
                sr.DOFade(0.0f, 0.5f).SetDelay(1.0f).OnComplete(() =>
                {
                    Destroy(sr.gameObject);

                    // The count drops when a fade completes; on reaching 0 the tool is disabled,
                    // reset to its start, and tool page 1 is shown.
                    m_removePimpleCount--;
                    if(m_removePimpleCount == 0)
                    {
                        tool.SetDragEnable(false);
                        UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                        drag.dragTarget.localScale = Vector3.one;
                        drag.dragTarget.localRotation = Quaternion.identity;
                        drag.BackPosition();

                        MakeupManager.Instance.uiController.toolPageViewController.ShowPage(1);

                        AudioManager.Instance.PlaySoundEffect("InGame/Goodjob");
                    }
                });

                ParticleSystem pt = GameObject.Instantiate<ParticleSystem>(Resources.Load<ParticleSystem>("PimpleParticle"));
                // Particles begin at 1 s, when the fade starts, and the object is removed after 3
                // s.
                pt.startDelay = 1.0f;
                pt.transform.parent = transform;
                pt.transform.localScale = Vector3.one;
                pt.transform.position = sr.transform.position;
                Destroy(pt.gameObject, 3.0f);
            }

            GameObject workPoint = tool.currentCollider.gameObject;
            tool.currentCollider.transform.DOScale(0.0f, 1.0f).OnComplete(() =>{Destroy(workPoint);});
            // Destroying only the Collider stops this point from triggering again while its
            // GameObject shrinks over 1 s and is then destroyed.
            Destroy(tool.currentCollider);
        }
    }

    public void OnFoundationBrushTool(CollisionTriggerTool tool)
    {
        Color color = foundation.color;
        // Each call adds 0.005 alpha, so going from 0 to 1 takes about 200 calls; the progress bar
        // shows the same alpha.
        color.a += 0.005f;

        foundation.color = color;

        MakeupManager.Instance.uiController.SetProgress(color.a);

        if(foundationPainter)
        {
            // Canvas alpha is the inverse of the layer's, so the painter fades out as the layer
            // fades in.
            foundationPainter.SetCanvasAlpha(1 - color.a);

            if(color.a >= 1.0f)
            {
                // Once the painter is destroyed the check above fails, so later calls still raise
                // alpha and progress but never repeat this block.
                Destroy(foundationPainter.gameObject);
                tool.SetDragEnable(false);

                if(!string.IsNullOrEmpty(tool.dragingToolSoundPath))
                {
                    AudioManager.Instance.StopMusicByPath(tool.dragingToolSoundPath);
                }

                UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                drag.dragTarget.localScale = Vector3.one;
                drag.dragTarget.localRotation = Quaternion.identity;
                drag.BackPosition();

                MakeupManager.Instance.uiController.toolPageViewController.ShowPage(3);

                MakeupManager.Instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("UI/congratulations");
                AudioManager.Instance.PlaySoundEffect("InGame/looksbetter");
                
            }
        }
    }

    public void OnHighLightBrushTool(CollisionTriggerTool tool)
    {
        Color color = highLight.color;
        color.a += 0.005f;

        highLight.color = color;

        MakeupManager.Instance.uiController.SetProgress(color.a);

        if(highLightPainter)
        {
            highLightPainter.SetCanvasAlpha(1 - color.a);

            if(color.a >= 1.0f)
            {
                Destroy(highLightPainter.gameObject);
                tool.SetDragEnable(false);

                if(!string.IsNullOrEmpty(tool.dragingToolSoundPath))
                {
                    AudioManager.Instance.StopMusicByPath(tool.dragingToolSoundPath);
                }
                
                UGUIDrag drag = tool.GetComponent<UGUIDrag>();
                drag.dragTarget.localScale = Vector3.one;
                drag.dragTarget.localRotation = Quaternion.identity;
                drag.BackPosition();

                // Same completion as the foundation step, but it shows tool page 5 and hides the
                // progress bar after 2 s.
                MakeupManager.Instance.uiController.toolPageViewController.ShowPage(5);

                MakeupManager.Instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect("UI/congratulations");
                MakeupManager.Instance.uiController.HideProgressBarUI(2f);
                AudioManager.Instance.PlaySoundEffect("InGame/looksbetter");
            }
        }
    }

    public void ResetEyelashPainter()
    {
        foreach(RenderTexturePainter p in eyelashPainters)
        {
            p.ResetCanvas();
        }
    }

    public void ResetLispstickPainter()
    {
        lipstickUpPainter.ResetCanvas();
        lipstickBottomPainter.ResetCanvas();
    }

    public void ResetFacePainters()
    {
        foreach(RenderTexturePainter p in facePainters)
        {
            p.ResetCanvas();
        }
    }

    public void ChangeHair(int index)
    {
        // Index 2 loads "Makeup/hair/h_2.png" into hair_front and "Makeup/hair_back/h_2.png" into
        // hair_back.
        string url = "Makeup/hair/h_" + index + ".png";

        StartCoroutine(LoadAndReplaceSprite(url, hair_front));

        url = "Makeup/hair_back/h_" + index + ".png";
        StartCoroutine(LoadAndReplaceSprite(url, hair_back));

        if(replaceParticle)
        {
            replaceParticle.Play();
        }
        
        // Plays right away, without waiting for either image load.
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    IEnumerator LoadAndReplaceSprite(string url, SpriteRenderer render)
    {
        // The URL is FileUtil.streamingAssetPath followed directly by the relative path.
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // The previous sprite and its texture are destroyed once the request finishes, before
            // the error check.
            if(render.sprite && render.sprite.texture)
            {
                DestroyImmediate(render.sprite.texture, false);
                DestroyImmediate(render.sprite, false);
            }

            if(www.error == null || www.error.Length == 0)
            {
                Texture2D _texture = www.textureNonReadable;
                _texture.wrapMode = TextureWrapMode.Clamp;
                // The sprite covers the whole texture with a centred pivot at 100 pixels per unit.
                Sprite _sprite = Sprite.Create(_texture, new Rect(0.0f, 0.0f, _texture.width, _texture.height), Vector2.one * 0.5f, 100);
                render.sprite = _sprite;
            }

            // The separate hair renderer is hidden when either load finishes, whether or not it
            // succeeded.
            hair.gameObject.SetActive(false);
        }

        www.Dispose();
    }
}
