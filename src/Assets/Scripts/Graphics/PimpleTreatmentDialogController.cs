/*
 * Plays a short Kylie dialog over a fading mask, then removes itself and calls
 * PimpleTreatmentPageManager's StartGame. ShowDialog fades the mask in, slides Kylie from x 6.5 to
 * 0.7 and plays the yawn half a second later. OnAnimationOverCallBack runs HideDialog, which
 * slides her back and fades the mask out before destroying this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PimpleTreatmentDialogController : MonoBehaviour {

    public Image mask;
    public Transform kylie;
    private Animator m_kylieAnimator;

    void Start()
    {
        m_kylieAnimator = kylie.GetComponentInChildren<Animator>();
        kylie.localPosition = new Vector3(6.5f, kylie.transform.localPosition.y, kylie.transform.localPosition.z);

    }


    public void ShowDialog()
    {
        // As the last sibling, the mask draws over the other UI under the same parent.
        mask.transform.SetAsLastSibling();
        mask.gameObject.SetActive(true);
        mask.color = GameManager.Instance.kylieDialogColorAZero;
        mask.DOFade(1, 0.5f);
        m_kylieAnimator.Play("kylie_pimple_breath");
        kylie.DOLocalMoveX(0.7f, 1f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(()=> { StartCoroutine(DelayPlayAnim(m_kylieAnimator, "kylie_pimple_yawn", 0.5f)); });
    }

    void OnAnimationOverCallBack()
    {
        StartCoroutine(HideDialog());        
    }

    IEnumerator DelayPlayAnim(Animator animator,string animname,float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.Play(animname);
    }

    IEnumerator HideDialog()
    {
        yield return kylie.transform.DOLocalMoveX(6.5f, 1f).SetDelay(0.5f).SetEase(Ease.InBack).WaitForCompletion();
        yield return mask.DOFade(0,0.25f).WaitForCompletion();
        mask.gameObject.SetActive(false);
        // Destroy is deferred to the end of the frame, so StartGame below still runs.
        Destroy(this.gameObject);
        PimpleTreatmentPageManager.Instance.StartGame();
    }
}
