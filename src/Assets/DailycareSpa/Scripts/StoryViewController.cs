/*
 * Plays the opening story as alternating animated dialog lines between two characters, then loads
 * the map scene. StartDialog plays the first line. Each call to OnAnimationOverCallBack advances a
 * counter, slides this object between two x positions, switches the camera background colour to
 * the speaker's colour, and plays the next clip. After the sixth step, or when skip is pressed,
 * Over loads the map only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class StoryViewController : MonoBehaviour
{
    public Transform kylie;
    public Transform nicki;
    public Transform btnSkip;

    protected int m_dialogCompleteIndex;

    void Start()
    {
        btnSkip.localScale = Vector3.zero;
        Camera.main.backgroundColor = GameManager.Instance.kylieDialogColor;
    }

    public void StartDialog()
    {
        kylie.GetComponentInChildren<Animator>().Play("kylie_loading_omgbestday");
        // The skip button is hidden in Start and pops in 1 s after the dialog begins.
        btnSkip.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
    }

    void OnAnimationOverCallBack()
    {
        m_dialogCompleteIndex++;
        // Odd steps move to x = 7 and play a clip on the nicki object, while even steps move to x
        // = 0.7 and play a clip on the kylie object. Step 1 alone delays both its colour change
        // and its move by 1 s.
        if (m_dialogCompleteIndex == 1)
        {
            StartCoroutine(SetMaskColor(GameManager.Instance.nikiDialogColor, 1));
            transform.DOLocalMoveX(7, 0.5f).SetDelay(1).OnComplete(() =>
            {
                nicki.GetComponentInChildren<Animator>().Play("nicki_1.Hey girl");
            });
        }
        else if (m_dialogCompleteIndex == 2)
        {
            Camera.main.backgroundColor = GameManager.Instance.kylieDialogColor;
            transform.DOLocalMoveX(0.7f, 0.5f).OnComplete(() =>
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_loading_reallygreat");
            });
        }
        else if (m_dialogCompleteIndex == 3)
        {
            Camera.main.backgroundColor = GameManager.Instance.nikiDialogColor;
            transform.DOLocalMoveX(7, 0.5f).OnComplete(() =>
            {
                nicki.GetComponentInChildren<Animator>().Play("nicki_2.Not sure");
            });
        }
        else if (m_dialogCompleteIndex == 4)
        {
            Camera.main.backgroundColor = GameManager.Instance.kylieDialogColor;
            transform.DOLocalMoveX(0.7f, 0.5f).OnComplete(() =>
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_loading_yealets");
            });
        }
        else if (m_dialogCompleteIndex == 5)
        {
            Camera.main.backgroundColor = GameManager.Instance.nikiDialogColor;
            transform.DOLocalMoveX(7, 0.5f).OnComplete(() =>
            {
                nicki.GetComponentInChildren<Animator>().Play("nicki_3.Sure");
            });
        }
        else if (m_dialogCompleteIndex == 6)
        {
            Camera.main.backgroundColor = GameManager.Instance.kylieDialogColor;
            transform.DOLocalMoveX(0.7f, 0.5f).OnComplete(() =>
            {
                kylie.GetComponentInChildren<Animator>().Play("kylie_cutoff_phone");
            });
        }
        else
        {
            // Any count above 6 ends the story after 1 s.
            Invoke("Over", 1);
        }
    }

    private IEnumerator SetMaskColor(Color32 color, float delay)
    {
        yield return new WaitForSeconds(delay);
        Camera.main.backgroundColor = color;
    }

    void Over()
    {
        // Disabling the component makes Over run only once, even if skip and the end of the dialog
        // both arrive.
        if (this.enabled)
        {
            this.enabled = false;
            Loading load = Instantiate(Resources.Load<Loading>("Loading"));
            load.nextScene = "MapPage";
        }
    }

    public void OnSkip()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            Over();
        }
    }
}
