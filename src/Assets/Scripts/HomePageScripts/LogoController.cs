/*
 * Squash-and-stretch on click, taken from the scale captured in Start. With m_sc = 1 the logo goes
 * to (1.07, 0.93), then (0.93, 1.07), then back to (1, 1) over 0.55 s, and the title music is
 * restarted.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;

    private void Start()
    {
        m_sc = transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        var sq = DOTween.Sequence();
        sq.Append(transform.DOScale(new Vector3(m_sc + 0.07f, m_sc - 0.07f, 1), 0.2f));
        sq.Append(transform.DOScale(new Vector3(m_sc - 0.07f, m_sc + 0.07f, 1), 0.2f));
        sq.Append(transform.DOScale(new Vector3(m_sc, m_sc, 1), 0.15f));
        sq.Play();
        AudioManager.Instance.PlayMusic("InGame/Title");
    }
}
