/*
 * Runs the spa scene's effects for each tool: water drops for the shower and towel, the eye
 * animation toggle, the face-mask canvas reset, the aloe and tea tree ointment spots, and the
 * juice mini game. The drop renderers are gathered once in Start, and the shower, towel and fade
 * methods work on that array. The tool callbacks read the collider the tool is touching and
 * briefly disable it while their effect plays, so the same spot does not trigger twice.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG;

public class SpaPageViewController : MonoBehaviour
{
    public Transform waterDropsContainer;
    public SpriteRenderer kylieEye;
    public Transform aloePrefab;
    public Transform teaTreePrefab;
    public CollisionTriggerTool juiceBowlTool;
    public Image juiceWater;

    private SpriteRenderer[] m_WaterDrops;

    private void Start()
    {
        // This array is filled only here, so the shower and fade methods depend on Start having
        // run first.
        m_WaterDrops = waterDropsContainer.GetComponentsInChildren<SpriteRenderer>();
    }

    public void Init()
    { }

    //Open eyes and close eyes animtion for kylie eyes
    public void KylieOpenEye()
    {
        // Playing the eye animation means the Animator is enabled and the static sprite is hidden.
        // Closing the eye does the reverse.
        kylieEye.enabled = false;
        kylieEye.GetComponent<Animator>().enabled = true;
    }

    public void kylieCloseEye()
    {
        kylieEye.GetComponent<Animator>().enabled = false;
        kylieEye.enabled = true;
    }

    //shower control
    public void OnShowerStart()
    {
        for (int i = 0; i < m_WaterDrops.Length; i++)
        {
            m_WaterDrops[i].DOKill();
            // Each drop fades in to full alpha over 2 s after a 0.5 s delay. DOKill first cancels
            // any fade-out that is still running.
            m_WaterDrops[i].DOFade(1, 2f).SetDelay(0.5f);
        }
    }

    public void OnShowerEnd()
    {
        for (int i = 0; i < m_WaterDrops.Length; i++)
        {
            // This only stops the tweens, so each drop keeps the alpha it had reached at that
            // moment.
            m_WaterDrops[i].DOKill();
        }
    }

    //towel control
    public void OnTowel(CollisionTriggerTool tool)
    {
        if (tool.currentCollider != null)
        {
            SpriteRenderer waterDrop = tool.currentCollider.GetComponent<SpriteRenderer>();
            if (waterDrop)
            {
                Color temp = waterDrop.color;
                // Each towel contact removes 0.1 alpha, so a fully visible drop needs 10 contacts.
                // A value such as 0.05 - 0.1 is clamped to 0.
                temp.a -= 0.1f;
                if (temp.a < 0)
                {
                    temp.a = 0;
                }
                waterDrop.color = temp;
            }
        }
    }

    public void FadeoutWaterDrops()
    {
        for (int i = 0; i < m_WaterDrops.Length; i++)
        {
            m_WaterDrops[i].DOKill();
            m_WaterDrops[i].DOFade(0, 0.5f);
        }
    }

    private ScribbleTool m_currScribbleTool;
    public void ClearFaceMask(ScribbleTool tool)
    {
        // The canvas is cleared only when the tool differs from the last one passed in. The very
        // first call always clears, because the field starts out null.
        if (m_currScribbleTool != tool)
        {
            tool.painterCanvas.ResetCanvas();
        }

        m_currScribbleTool = tool;
    }

    public void OnAloeTool(CollisionTriggerTool tool)
    {
        if (tool.currentCollider)
        {
            AudioManager.Instance.PlaySoundEffect("Tools/ointment_use");

            // Disabling the collider stops the same spot from triggering again while its effect is
            // running.
            tool.currentCollider.enabled = false;
            if (aloePrefab)
            {
                Transform clone = Instantiate(aloePrefab);
                clone.parent = tool.currentCollider.transform.parent;
                clone.localPosition = tool.currentCollider.transform.localPosition;
                SpriteRenderer sr = clone.GetComponent<SpriteRenderer>();
                clone.localScale = Vector3.zero;
                // The clone grows from scale 0 to the prefab's scale in 0.5 s, waits 2 s, then
                // fades out over 1 s. In total it is gone after about 3 s, and the spot's collider
                // is enabled again at that point.
                clone.DOScale(aloePrefab.localScale, 0.5f);
                // The collider is kept in a local variable because tool.currentCollider may point
                // to a different object when the fade ends.
                Collider2D oCollider = tool.currentCollider;
                sr.DOFade(0, 1f).SetDelay(2f).OnComplete(() =>
                {
                    Destroy(sr.gameObject);
                    oCollider.enabled = true;
                    // Random.value above 0.6 gives roughly a 40% chance of playing the praise
                    // sound.
                    if (UnityEngine.Random.value > 0.6f)
                    {
                        AudioManager.Instance.PlaySoundEffect("InGame/Goodjob");
                    }
                });
                ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("PimpleParticle"));
                // The particles start at 2 s, the same moment the fade begins, and are destroyed
                // at 3 s.
                ps.startDelay = 2f;
                ps.transform.parent = transform;
                ps.transform.localScale = Vector3.one;
                ps.transform.position = sr.transform.position;
                Destroy(ps.gameObject, 3f);
            }
        }
    }


    public void OnTeaTreeTool(CollisionTriggerTool tool)
    {
        // Unlike the aloe tool, the sound here plays even when no collider is touched. The rest of
        // the flow and its timings are the same.
        AudioManager.Instance.PlaySoundEffect("Tools/ointment_use");
        if (tool.currentCollider)
        {
            tool.currentCollider.enabled = false;

            if (teaTreePrefab)
            {
                Transform clone = Instantiate(teaTreePrefab);
                clone.parent = tool.currentCollider.transform.parent;
                clone.localPosition = tool.currentCollider.transform.localPosition;
                SpriteRenderer sr = clone.GetComponent<SpriteRenderer>();
                clone.localScale = Vector3.zero;
                clone.DOScale(teaTreePrefab.localScale, 0.5f);
                Collider2D oCollider = tool.currentCollider;
                sr.DOFade(0, 1f).SetDelay(2f).OnComplete(() =>
                {
                    Destroy(sr.gameObject);
                    oCollider.enabled = true;
                    if (UnityEngine.Random.value > 0.6f)
                    {
                        AudioManager.Instance.PlaySoundEffect("InGame/Goodjob");
                    }
                });
                ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("PimpleParticle"));
                ps.startDelay = 2f;
                ps.transform.parent = transform;
                ps.transform.localScale = Vector3.one;
                ps.transform.position = sr.transform.position;
                Destroy(ps.gameObject, 3f);
            }
        }
    }

    //juice water
    public void ShowJuiceMiniGame(BaseTool tool)
    {
        tool.PlayJumpAnim();
        JuiceMiniGameController pop = Instantiate(Resources.Load<JuiceMiniGameController>("JuiceMiniGame"));
        pop.transform.localScale = Vector3.zero;
        pop.transform.parent = transform;
        SpaPageManager.Instance.uiController.ShowMask(0.25f);
        // The juice is filled and the bowl starts pulsing only when the mini game reports true.
        // The mask is removed in either case.
        pop.OnComplete = (bool value) =>
        {
            if (value)
            {
                juiceWater.fillAmount = 1;
                // The bowl grows 0.1 above its current x scale and swings back and forth without
                // end until OnJuiceToMouth kills the tween.
                juiceBowlTool.transform.DOScale(juiceBowlTool.transform.localScale.x + 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
            SpaPageManager.Instance.uiController.RemoveMask(0.1f);
        };
    }

    public void OnJuiceToMouth(CollisionTriggerTool tool)
    {

        if (tool.currentCollider)
        {
            tool.currentCollider.enabled = false;
            UGUIDrag drager = tool.GetComponent<UGUIDrag>();
            // Drinking only happens when the juice is completely full.
            if (juiceWater.fillAmount == 1)
            {
                tool.SetDragEnable(false);
                drager.releaseAutoBack = false;
                Vector3 endPos = tool.currentCollider.transform.position;
                // The tool keeps its own z, so only its x and y move to the target.
                endPos.z = tool.transform.position.z;
                AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
                drager.dragTarget.DOMove(endPos, 0.25f).OnComplete(() =>
                {
                    AudioManager.Instance.PlayMusic("Tools/drink_use", 1.0f, true);
                    juiceWater.DOFillAmount(0, 1f).OnComplete(() =>
                    {
                        AudioManager.Instance.StopMusicByPath("Tools/drink_use");
                        tool.SetDragEnable(true);
                        // Once the juice has drained over 1 s, dragging and auto return are
                        // restored. The tool is set back to scale 0.5, and the bowl's pulse is
                        // stopped and its scale reset to one.
                        drager.dragTarget.localScale = Vector3.one * 0.5f;
                        drager.BackPosition();
                        drager.releaseAutoBack = true;
                        juiceBowlTool.transform.DOKill();
                        juiceBowlTool.transform.localScale = Vector3.one;
                    });
                });
            }


        }
    }
}
