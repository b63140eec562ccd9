/*
 * Drives the map scene's menus. Start sets unlocked menus to white and disables colliders on the
 * rest. When sharedData holds "UnlockedMap", Start also keeps the newly unlocked menu and all
 * menus after it unclickable until ShowMenus reveals that menu with a colour tween, particles and
 * a sound. Start replaces the placeholder character with GameManager's made-up one if present.
 * Clicking a menu named "1" to "6" calls LoadLevel, which animates the press, starts Loading and
 * blocks further clicks.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MapViewController : MonoBehaviour
{
	[Space]

	public Transform menuContainer;
	public Transform selectedPrefab;

	public GameObject kylie;

	/// <summary>
	/// Menu sprites in hierarchy order; an "UnlockedMap" value n refers to entry n - 1.
	/// </summary>
	private SpriteRenderer[] m_meuns;
	private bool m_haveUnlockMap;
	private int m_currentUnlockMap;

	void Start()
	{
		m_meuns = menuContainer.GetComponentsInChildren<SpriteRenderer>();

		int unlockLevel = UnlockManager.instance.GetUnlockMapLevel();

		if(BasePageManager.sharedData.ContainsKey("UnlockedMap"))
		{
			// Removing the entry after reading makes the reveal play once per stored value.
			m_currentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];

			BasePageManager.sharedData.Remove("UnlockedMap");

			m_haveUnlockMap = true;

			// Example with UnlockedMap 3: entries 0 and 1 turn white if below unlockLevel or lose
			// their colliders otherwise; entries 2 to 5 lose their colliders, and entry 2 regains
			// its collider when its tween in ShowMenus ends.
			m_meuns[m_currentUnlockMap - 1].GetComponent<Collider2D>().enabled = false;
			for(int i = 0;i<m_currentUnlockMap - 1;i++)
			{
				if(i < unlockLevel)
				{
					m_meuns[i].GetComponent<SpriteRenderer>().color = Color.white;
				}
				else
				{
					m_meuns[i].GetComponent<Collider2D>().enabled	= false;
				}
			}

			// Runs up to index 5, so it needs at least six menu sprites.
			for(int i = m_currentUnlockMap - 1;i<6;i++)
			{
				m_meuns[i].GetComponent<Collider2D>().enabled	= false;
			}
		}
		else
		{
			for(int i = 0;i<m_meuns.Length;i++)
			{
				if(i < unlockLevel)
				{
					m_meuns[i].GetComponent<SpriteRenderer>().color = Color.white;
				}
				else
				{
					m_meuns[i].GetComponent<Collider2D>().enabled	= false;
				}
			}
		}

		if(GameManager.Instance.makeupKylie)
		{
			// Copies the placeholder's parent, scale and local position, then destroys the
			// placeholder.
			GameObject makeupKylie = Instantiate(GameManager.Instance.makeupKylie);
			makeupKylie.transform.parent = kylie.transform.parent;
			makeupKylie.transform.localScale = kylie.transform.localScale;
			makeupKylie.transform.localPosition = kylie.transform.localPosition;

			makeupKylie.SetActive(true);
			Destroy(kylie.gameObject);	
		}
	}

	public IEnumerator ShowMenus()
	{
		yield return new WaitForSeconds(0.1f);
		menuContainer.GetComponent<Animator>().enabled = true;

		yield return new WaitForSeconds(1.5f);
		// True only when Start consumed an "UnlockedMap" entry.
		if(m_haveUnlockMap)
		{
			var menu = m_meuns[m_currentUnlockMap - 1];

			// The collider is re-enabled only after the 0.5 s fade to white, so the menu cannot be
			// clicked mid-reveal.
			menu.DOColor(Color.white, 0.5f).OnComplete(()=>{menu.GetComponent<Collider2D>().enabled = true;});
			menu.GetComponentInChildren<ParticleSystem>().Play();

			AudioManager.Instance.PlaySoundEffect("UI/congratulations");
		}
	}

	public void UnlockMapEffect()
	{
		// Acts only if "UnlockedMap" is still in sharedData; Start removes the entry when it reads
		// it.
		if(BasePageManager.sharedData.ContainsKey("UnlockedMap"))
		{
			int index = (int)BasePageManager.sharedData["UnlockedMap"];

			BasePageManager.sharedData.Remove("UnlockedMap");

			SpriteRenderer sp = m_meuns[index - 1].GetComponent<SpriteRenderer>();
			// Overlay starts black at alpha 150/255 and fades to 0 after 0.5 s, the same delay as
			// the particles.
			sp.color = new Color(0.0f, 0.0f, 0.0f, 150.0f / 255);

			ParticleSystem pt = m_meuns[index - 1].GetComponentInChildren<ParticleSystem>();
			pt.startDelay = 0.5f;
			pt.Play();

			AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1f, 0.5f);

			sp.DOFade(0.0f, 0.5f).SetDelay(0.5f);
		}
	}

	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		// Menus are recognised by their GameObject names.
		switch(evt.pointerOnObject.name)
		{
			case "1":
				LoadLevel("PimpleTreatmentPage", evt.pointerOnObject.transform);
				break;

			case "2":
				LoadLevel("SpaPage", evt.pointerOnObject.transform);
				break;

			case "3":
				LoadLevel("ShoppingPage", evt.pointerOnObject.transform);
				break;

			case "4":
				LoadLevel("RoomDecPage", evt.pointerOnObject.transform);
				break;

			case "5":
				LoadLevel("MakeupPage", evt.pointerOnObject.transform);
				break;

			case "6":
				LoadLevel("PartyPage", evt.pointerOnObject.transform);
				break;
		}
	}

	private void LoadLevel(string levelName, Transform btn)
	{
		btn.DOPunchRotation(new Vector3(0.0f, 0.0f, 30.0f), 5.0f, 2, 0.5f);
		
		Transform selected = Instantiate(selectedPrefab);
		selected.parent = btn;
		selected.localPosition = new Vector3(0.0f, -0.3f, -1.0f);
		selected.localScale = Vector3.one;

		AudioManager.Instance.PlaySoundEffect("UI/button_common");

		Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
		loading.delay = 1.5f;
		loading.nextScene = levelName;

		// Removing the Animator and disabling every collider stops the menu animation and prevents
		// a second choice while Loading waits its 1.5 s delay.
		DestroyImmediate(menuContainer.GetComponent<Animator>());
		foreach(SpriteRenderer sr in m_meuns)
		{
			sr.GetComponent<Collider2D>().enabled = false;
		}

		// Shrinks the button to 0.65 and then 0.55, 0.2 s per step.
		Sequence s = DOTween.Sequence();
		s.Append(btn.DOScale(0.65f, 0.2f));
		s.Append(btn.DOScale(0.55f, 0.2f));
		s.Play();
	}

}
