/*
 * Plays a short two-character intro scene before the shopping game starts. Start parks both
 * characters off screen. StartDialog fades in a mask, slides the characters in and has Kylie
 * greet. OnAnimationOverCallBack then advances one line per call, and after the fourth line slides
 * both out, hides the mask and hands control to ShoppingPageManager before destroying this object.
 * StartDialog must run before the callbacks so the step counter starts at zero.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingPageDialogController : MonoBehaviour
{
    public Image mask;
    public Transform kylie;
    public Transform nicki;

    protected int m_dialogCompleteIndex;

    void Start()
    {
        kylie.GetComponentInChildren<Animator>().Play("kylie_dressup_breath");
        nicki.GetComponentInChildren<Animator>().Play("armatureName_nicki_0.shop standby");

        // x = 6 for Kylie and -6 for Nicki holds them at the sides. StartDialog moves them in to
        // 2.3 and -2.7, and the exit tweens return them to these same values.
        Vector3 pos = kylie.localPosition;
        pos.x = 6;
        kylie.localPosition = pos;
        pos = nicki.localPosition;
        pos.x = -6;
        nicki.localPosition = pos;
    }

    public void StartDialog()
    {
        mask.gameObject.SetActive(true);
        // Moving the mask to the last sibling draws it above its sibling UI elements. It then
        // fades to full opacity over half a second.
        mask.transform.SetAsLastSibling();
        mask.color = GameManager.Instance.kylieDialogColorAZero;
        mask.DOFade(1,.5f);
        
        kylie.transform.DOLocalMoveX(2.3f, 1).SetDelay(.5f).SetEase(Ease.OutBack).OnComplete(() =>
         {
             StartCoroutine(DelayPlayAnim(kylie.GetComponentInChildren<Animator>(), "kylie_dressup_hi", .5f));
         });
        nicki.transform.DOLocalMoveX(-2.7f, .8f).SetDelay(.5f).SetEase(Ease.OutBack);
        m_dialogCompleteIndex = 0;
    }

    /// <summary>
    /// Each call marks one finished line. Calls 1 to 4 alternate Nicki, Kylie, Nicki, Kylie, and
    /// the fifth call runs the exit. Any later call would start the exit tweens again.
    /// </summary>
    private void OnAnimationOverCallBack()
    {
        m_dialogCompleteIndex++;
        if (m_dialogCompleteIndex == 1)
        {
            nicki.GetComponentInChildren<Animator>().Play("nicki_9.Oh you pimples");
        }
        else if (m_dialogCompleteIndex == 2)
        {
            kylie.GetComponentInChildren<Animator>().Play("kylie_dressup_yeahopethey");
        }
        else if (m_dialogCompleteIndex == 3)
        {
            nicki.GetComponentInChildren<Animator>().Play("nicki_10.There there");
        }
        else if (m_dialogCompleteIndex == 4)
        {
            kylie.GetComponentInChildren<Animator>().Play("kylie002_kylie_dressup_ok");
        }
        else
        {
            mask.DOFade(0, .5f);

            // Over is chained to Kylie's tween only, so the game starts after her 0.5 s exit.
            // Nicki's tween has the same length and runs alongside.
            kylie.DOLocalMoveX(6, .5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                Over();
            });
            nicki.DOLocalMoveX(-6, .5f).SetEase(Ease.InBack);
        }
    }

    IEnumerator DelayPlayAnim(Animator animator, string animname ,float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    void Over()
    {
        ShoppingPageManager.Instance.StartGame();
        Destroy(gameObject);
    }
}
