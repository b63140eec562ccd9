/*
 * Plays the opening phone-call scene of the room decoration page, then hands over to the game.
 * StartDialog darkens the screen, slides Kylie in, rings the phone and shifts to Nicki. Each
 * OnAnimationOverCallBack call then advances m_dialogCompleteIndex and alternates the speakers,
 * until the fourth call fades the mask, sends Kylie away and runs Over.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Room dec dialog controller.
/// </summary>
public class RoomDecDialogController : MonoBehaviour {

	//--ui
	public UnityEngine.UI.Image mask;
	public Transform kylie;
	public Transform nicki;

	protected int m_dialogCompleteIndex;

	// Use this for initialization
	public IEnumerator StartDialog () 
	{
		//--mask
		mask.gameObject.SetActive(true);
		// As the last sibling, the mask is drawn above the other UI under the same parent.
		mask.transform.SetAsLastSibling();
		mask.color = GameManager.Instance.kylieDialogColorAZero;
		mask.DOFade(1,0.5f);
		kylie.GetComponentInChildren<Animator>().Play("kylie_breath");

		yield return kylie.DOLocalMoveX(0,0.5f).SetEase(Ease.OutBack).WaitForCompletion();
		AudioManager.Instance.PlaySoundEffect("InGame/PhoneRing");
		yield return new WaitForSeconds(0.2f);
		kylie.GetComponentInChildren<Animator>().Play("kylie_roomdecoration_telephonering");

		yield return new WaitForSeconds(1.5f);

		//--move to mum
		StartCoroutine(SetMaskColor(GameManager.Instance.nikiDialogColor,0.2f));
		// Moving this object to x 7 frames Nicki's lines and 0.7 frames Kylie's. The 0.2 s delay
		// matches the pending mask color change.
		transform.DOLocalMoveX(7,0.5f).SetDelay(0.2f).OnComplete(()=> {
			nicki.GetComponentInChildren<Animator>().Play("nicki_11.kylie,come");
		});
	}


	private void OnAnimationOverCallBack()
	{
		m_dialogCompleteIndex ++;
		if(m_dialogCompleteIndex == 1)
		{
			//--kylie: I don't weeeant it!
			StartCoroutine(SetMaskColor(GameManager.Instance.kylieDialogColor,1));
			transform.DOLocalMoveX(0.7f,0.5f).SetDelay(1f).OnComplete(()=> {
				kylie.GetComponentInChildren<Animator>().Play("kylie_roomdecoration_idontwanna");
			});
		}
		else if(m_dialogCompleteIndex == 2)
		{
			//--mother: Kylie
			mask.color = GameManager.Instance.nikiDialogColor;
			transform.DOLocalMoveX(7,0.5f).OnComplete(()=> {
				nicki.GetComponentInChildren<Animator>().Play("armatureName_nicki_12.hey come");
			});
		}
		else if(m_dialogCompleteIndex == 3)
		{
			//--kylie: Me! Me! On my way! =O=
			mask.color = GameManager.Instance.kylieDialogColor;

			transform.DOLocalMoveX(0.7f,0.5f).OnComplete(()=> {
				kylie.GetComponentInChildren<Animator>().Play("kylie_roomdecoration_okeyokeyontheway");
			});
		}
		else
		{
			//--mask
			mask.DOFade(0,0.5f);
			kylie.DOLocalMoveX(7,0.5f).SetEase(Ease.InBack).OnComplete(()=> {
				mask.gameObject.SetActive(false);
				Over();
			});
		}
	}

	/// <summary>
	/// Delays the color swap so it can line up with a delayed move, as in StartDialog.
	/// </summary>
	private IEnumerator SetMaskColor(Color32 color, float delay)
	{
		yield return new WaitForSeconds(delay);
		mask.color = color;
	}

	/// <summary>
	/// Runs only after the last dialog step: it starts the first zone, then removes the dialog
	/// object.
	/// </summary>
	private void Over()
	{
		RoomDecManager.Instance.StartGame();
		Object.Destroy(this.gameObject);
	}
}
