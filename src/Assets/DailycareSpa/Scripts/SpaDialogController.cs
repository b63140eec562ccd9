/*
 * Runs a scripted two-speaker dialog over a full-screen mask, then removes itself and starts the
 * spa game. StartDialog slides the first speaker in and plays timed clips. After that, each
 * OnAnimationOverCallBack call advances m_dialogCompleteIndex and picks the next step: it swaps
 * the mask color and slides this object between x 7 and x 0.7 before the matching clip plays.
 */
using System.Collections;
using System.Collections.Generic;
using BaseFrame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpaDialogController : MonoBehaviour
{
	public Image mask;
	public Transform kylie;
	public Transform nicki;
	/// <summary>
	/// Counts OnAnimationOverCallBack calls; it starts at 0, so the first call selects step 1.
	/// </summary>
	protected int m_dialogCompleteIndex;

	public IEnumerator StartDialog()
	{
		mask.gameObject.SetActive(true);
		// Moving the mask to last sibling draws it over the other children of its parent.
		mask.transform.SetAsLastSibling();
		mask.color = GameManager.Instance.kylieDialogColorAZero;
		mask.DOFade(1f, 0.5f);

		kylie.GetComponentInChildren<Animator>().Play("kylie_breath");

		yield return kylie.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();

		yield return new WaitForSeconds(0.2f);

		kylie.GetComponentInChildren<Animator>().Play("kylie_spa_ohno");

		yield return new WaitForSeconds(5f);

		kylie.GetComponentInChildren<Animator>().Play("kylie_roomdecoration_telephonering");

		yield return new WaitForSeconds(1.5f);
		// The mask color switch runs on its own coroutine so the slide below starts without
		// waiting for it.
		StartCoroutine(SetMaskColor(GameManager.Instance.nikiDialogColor, 0.2f));

		this.transform.DOLocalMoveX(7f, 0.5f)
		.SetDelay(0.2f)
		.OnComplete(() =>
		{
			nicki.GetComponentInChildren<Animator>().Play("nicki_4.Hey girl let's");
		});
	}

	IEnumerator SetMaskColor(Color32 color, float delay)
	{
		yield return new WaitForSeconds(delay);
		mask.color = color;
	}

	void OnAnimationParamCallBack(string value)
	{
		if (value == "phone")
		{
			AudioManager.Instance.PlaySoundEffect("InGame/PhoneRing");
		}
	}

	void OnAnimationOverCallBack()
	{
		++m_dialogCompleteIndex;
		// Calls 1 to 3 alternate speakers; the fourth and any later call take the closing branch.
		if (m_dialogCompleteIndex == 1)
		{
			StartCoroutine(SetMaskColor(GameManager.Instance.kylieDialogColor, 1f));

			transform.DOLocalMoveX(0.7f, 0.5f)
			.SetDelay(1f)
			.OnComplete(() =>
			{
				kylie.GetComponentInChildren<Animator>().Play("kylie_spa_igotalot");
			});
		}
		else if (m_dialogCompleteIndex == 2)
		{
			mask.color = GameManager.Instance.nikiDialogColor;

			transform.DOLocalMoveX(7f, 0.5f)
			.OnComplete(() =>
			{
				nicki.GetComponentInChildren<Animator>().Play("nicki_5.Oh..no");
			});
		}
		else if (m_dialogCompleteIndex == 3)
		{
			mask.color = GameManager.Instance.kylieDialogColor;

			transform.DOLocalMoveX(0.7f, 0.5f)
			.OnComplete(() =>
			{
				kylie.GetComponentInChildren<Animator>().Play("kylie002_kylie_spa_ok");
			});
		}
		else
		{
			mask.DOFade(0f, 0.5f);
			this.kylie.DOLocalMoveX(7f, 0.5f)
			.SetEase(Ease.InBack)
			.OnComplete(() =>
			{
				// Destroy is deferred to the end of the frame, so the two lines after it still
				// run.
				GameObject.Destroy(gameObject);
				mask.gameObject.SetActive(false);
				SpaPageManager.Instance.StartGame();
			});
		}
	}
}
