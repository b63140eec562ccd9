/*
 * A play button that pulses once HomePageUIController starts Tween after the button's entrance. On
 * click it locks itself, stops the pulse, plays feedback, and after 1.2 s spawns the Loading
 * prefab aimed at StoryPage.
 */
using DG.Tweening;
using Michsky.UI.ModernUIPack;
using UnityEngine;
using UnityEngine.EventSystems;

public class HomePagePlayButtonController : MonoBehaviour, IPointerClickHandler
{
    public ParticleSystem playParticle;

    private Tween m_yoyoTween;

    public void Tween()
    {
        m_yoyoTween = transform.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Disabling this component and the Button keeps later clicks out, so NextScene is
        // scheduled once.
        enabled = false;
        GetComponent<UnityEngine.UI.Button>().interactable = false;
        AudioManager.Instance.PlaySoundEffect("UI/tap_pointout");
        Destroy(GetComponent<UITouchScale>());

        // The endless yoyo has to be killed first, or it would keep fighting the 0.2 s scale back
        // to one.
        if (m_yoyoTween != null)
        {
            m_yoyoTween.Kill();
            m_yoyoTween = null;
        }

        transform.DOScale(Vector3.one, 0.2f);

        if (playParticle)
        {
            playParticle.Play();
        }

        Invoke(nameof(NextScene), 1.2f);
    }

    private void NextScene()
    {
        var load = Instantiate(Resources.Load<Loading>("Loading"));
        load.nextScene = "StoryPage";
    }
}
