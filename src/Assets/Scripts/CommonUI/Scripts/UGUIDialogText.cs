/*
 * Shows a speech bubble whose text follows the clip index reported by an AnimationAudios component
 * on the same object. An index inside words pops the bubble open with that line; any other index
 * shrinks it away if it is showing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UGUIDialogText : MonoBehaviour
{
    public Transform textDialog;
    [Multiline]
    public string[] words;

    private Text m_text;
    private AnimationAudios m_animAudios;
    // Use this for initialization
    void Start()
    {
        m_text = textDialog.gameObject.GetComponentInChildren<Text>();
        textDialog.localScale = Vector3.zero;
        m_animAudios = GetComponent<AnimationAudios>();
        m_animAudios.onChanage = onAudioChange;
    }

    private void onAudioChange(int index)
    {
        if (index > -1 && index < words.Length)
        {
            textDialog.gameObject.SetActive(true);
            m_text.text = words[index];
            // Killing running tweens first keeps an earlier open or close animation from fighting
            // the new one.
            textDialog.DOKill(false);
            textDialog.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }
        else if (textDialog.gameObject.activeSelf)
        {
            textDialog.DOKill(false);
            textDialog.DOScale(0, 0.3f).SetEase(Ease.InBack);
        }
    }

}
