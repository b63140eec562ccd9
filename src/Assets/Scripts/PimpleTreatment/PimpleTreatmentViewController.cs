/*
 * Runs the on-face scene for the pimple tools, and each handler takes the CollisionTriggerTool
 * that hit a collider. A pimple advances by scale: 1.5 while magnified, 0.8 once clicked, 0.6
 * after ice and 0.4 after toothpaste, and ice and toothpaste check these thresholds. m_tool holds
 * the magnifier while it is placed and blocks the other handlers until BackMagnifierTool releases
 * it. The shower and towel handlers fade the water drops gathered in Start.
 */
using UnityEngine;
using DG.Tweening;

public class PimpleTreatmentViewController : MonoBehaviour
{
	//timeline
	public Transform kylie;
	//scene--show
	public Transform waterDropsContainer;
	public Transform poxSlurryPrefab;
	public Transform toothpastePrefab;

	public SpriteRenderer kylieEye;
	public Sprite pimple2;

	public Transform pimpleContainer;
    public Transform pimpleClickZone;

	public Transform clickTipPrefab;
	public Transform magnifierSpritePrefab;
	public Transform iceSpritePrefab;

	private SpriteRenderer[] m_WaterDrops;
	//current tool instance
	private CollisionTriggerTool m_tool;

	private Transform m_magnifierSprite;
	private Transform m_clipTip;
	private Transform m_iceSprite;

	/// <summary>
	/// Counts pimples finished with toothpaste; the count only rises, so the sound at 4 plays once.
	/// </summary>
	private int m_pimpleCount;

	// Use this for initialization
	void Start () {
		m_WaterDrops = waterDropsContainer.GetComponentsInChildren<SpriteRenderer>();
	}

	public void Init()
	{		
	}

	public void KylieOpenEye()
	{
		// Hides the static eye sprite and lets the Animator play; kylieCloseEye reverses both.
		kylieEye.enabled = false;
		kylieEye.GetComponent<Animator>().enabled = true;
	}

	public void kylieCloseEye()
	{
		kylieEye.GetComponent<Animator>().enabled = false;
		kylieEye.enabled = true;
	}
//Showers
	public void OnShowerStart()
	{
		foreach (SpriteRenderer sr in m_WaterDrops) {
			// Killing first keeps repeated starts from stacking fades, and the drops reach full
			// alpha 2.5 s after the call.
			sr.DOKill();
			sr.DOFade(1f,2f).SetDelay(0.5f);
		}
	}
	public void OnShowerEnd()
	{
		foreach (SpriteRenderer sr in m_WaterDrops) {
			// Only stops the fades, so each drop keeps whatever alpha it had reached.
			sr.DOKill();
		}
	}

//towel : rag
	public void OnTowel(CollisionTriggerTool tool)
	{
		if(tool.currentCollider != null)
		{
			var rdr = tool.currentCollider.GetComponent<SpriteRenderer>();
			if(rdr)
			{
				var color = rdr.color;
				// Each touch removes 0.1 alpha, clamped at 0, so a fully opaque drop is gone after
				// about ten hits.
				color.a -= 0.1f;
				if (color.a < 0) {
					color.a = 0f;
				}
				rdr.color = color;
			}
		}
	}

	public void FadeoutWaterDrops()
	{
		foreach (SpriteRenderer sr in m_WaterDrops) {
			sr.DOKill();
			sr.DOFade(0f,0.5f);
		}
	}

//magnifier
	public void OnMagnifierTool(CollisionTriggerTool tool)
	{
		if(m_tool == null && tool.currentCollider != null)
		{
			// Only pimples with a same-named child in the click zone can be magnified. OnClickPox
			// destroys that child, so a clicked pimple can't be magnified again.
			var clickTipsTrans = pimpleClickZone.Find(tool.currentCollider.name);
			if(clickTipsTrans != null)
			{
				m_tool = tool;	
				UGUIDrag drag = tool.GetComponent<UGUIDrag>();
				tool.SetDragEnable(false);
				drag.releaseAutoBack = false;
                AudioManager.Instance.PlaySoundEffect("Tools/comm_place");

				kylie.DOKill();
				kylie.DOScale(1.5f,0.5f);
				drag.dragTarget.gameObject.SetActive(false);

				m_magnifierSprite = Instantiate(magnifierSpritePrefab);
				// Assigning parent keeps the world transform, so the prefab's local scale and
				// rotation are set again afterwards. As a child of kylie, the sprite follows the
				// 1.5 zoom.
				m_magnifierSprite.parent = kylie;
				m_magnifierSprite.position = tool.currentCollider.transform.position + new Vector3(0.2f,-0.15f);
				m_magnifierSprite.localScale = magnifierSpritePrefab.localScale;
				m_magnifierSprite.localRotation = magnifierSpritePrefab.localRotation;

				tool.currentCollider.transform.DOScale(1.5f,0.2f);
				// The click zone child becomes clickable only while the magnifier sits on its
				// pimple.
				clickTipsTrans.GetComponent<Collider2D>().enabled = true;
				clickTipsTrans.GetComponent<SpriteTouch>().enabled = true;

				Transform clipTip = Instantiate(clickTipPrefab);
				clipTip.parent = kylie;
				clipTip.localScale = Vector3.one * 0.5f;
				clipTip.position = tool.currentCollider.transform.position + new Vector3(0.06f,-0.1f,0);
				// Removed automatically after 3 s; BackMagnifierTool destroys it earlier if it
				// still exists.
				Destroy(clipTip.gameObject,3f);

				m_clipTip = clipTip;
			}
		}
	}

	public void BackMagnifierTool()
	{
		if(m_tool != null)
		{
			if(m_magnifierSprite)
			{
				Destroy(m_magnifierSprite.gameObject);
			}
			if(m_clipTip)
			{
				Destroy(m_clipTip.gameObject);
			}

			m_tool.SetDragEnable(true);
			//magnifier tool
			UGUIDrag drag = m_tool.GetComponent<UGUIDrag>();
			drag.dragTarget.gameObject.SetActive(true);
			drag.dragTarget.localScale = Vector3.one;
			// Resets the icon's scale and gives it a 60 degree tilt before sending it back to its
			// start position.
			drag.dragTarget.localRotation = Quaternion.Euler(0,0,60f);
			drag.BackPosition();
			drag.releaseAutoBack = true;

			m_tool = null;

			//restore pox
			for (int i = 0; i < pimpleContainer.childCount; i++) {
				var pimple = pimpleContainer.GetChild(i);
				// Only enlarged pimples are reset, so pimples shrunk to 0.8, 0.6 or 0.4 keep their
				// treatment progress.
				if(pimple.localScale.x > 1f) {
					pimple.localScale = Vector3.one;
				}
			}
		}
	}

	public void OnClickPox (Collider2D col)
	{
		AudioManager.Instance.PlaySoundEffect("InGame/ouch");
		Destroy(pimpleClickZone.Find(col.transform.name).gameObject);

		if(poxSlurryPrefab) {
			Transform pox = Instantiate(poxSlurryPrefab);
			pox.parent = col.transform.parent;
			pox.localPosition = col.transform.localPosition;

			SpriteRenderer sr = pox.GetComponent<SpriteRenderer>();
			pox.localScale = Vector3.zero;

			pox.DOScale(poxSlurryPrefab.localScale,0.5f).SetEase(Ease.OutCirc);
			sr.DOFade(0f,0.5f).SetDelay(1.5f).OnComplete(()=>{
				Destroy(sr.gameObject);
			});
		}

		if(m_magnifierSprite)
		{
			Destroy(m_magnifierSprite.gameObject);
		}

		col.GetComponent<SpriteRenderer>().sprite = pimple2;

		//restore tool
		col.transform.DOKill();
		// 0.8 is the size OnIcePackTool accepts. The magnifier is released and the zoom undone
		// only after this shrink ends.
		col.transform.DOScale(0.8f,0.2f).OnComplete(()=>{
			BackMagnifierTool();
			KylieZoomDefault();
		});	
	}

	public void KylieZoomDefault()
	{
		kylie.DOKill();
		kylie.DOScale(1,0.5f);
	}

//ice
	public void OnIcePackTool(CollisionTriggerTool tool)
	{
		// Ice never sets m_tool, so the magnifier blocks it but ice doesn't block other tools.
		if(m_tool == null && tool.currentCollider)
		{
			UGUIDrag drager = tool.GetComponent<UGUIDrag>();
			tool.SetDragEnable(false);
			drager.releaseAutoBack = false;
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");

			// The 0.81 threshold admits a clicked pimple at 0.8 with float slack. That pimple
			// shrinks to 0.6 after 1.5 s, and the tool returns when that tween ends.
			if(tool.currentCollider.transform.localScale.x <= 0.81f)
			{
				drager.dragTarget.gameObject.SetActive(false);
				
				m_iceSprite = Instantiate(iceSpritePrefab);
				m_iceSprite.parent = kylie;
				m_iceSprite.localScale = Vector3.one * 0.75f;
				m_iceSprite.position = tool.currentCollider.transform.position;

				tool.currentCollider.transform.DOScale(0.6f,0.2f).SetDelay(1.5f).OnComplete(()=>{
					
					drager = tool.GetComponent<UGUIDrag>();
					tool.SetDragEnable(true);
					if(m_iceSprite) {
						Destroy(m_iceSprite.gameObject);
					}
					drager.dragTarget.gameObject.SetActive(true);
					drager.dragTarget.localScale = Vector3.one;
					drager.BackPosition();
					drager.releaseAutoBack = true;

                    AudioManager.Instance.PlaySoundEffect("InGame/looksbetter");
	            });
			}
			else
			{
				drager.dragTarget.gameObject.SetActive(false);
				
				m_iceSprite = Instantiate(iceSpritePrefab);
				m_iceSprite.parent = kylie;
				m_iceSprite.localScale = Vector3.one * 0.75f;
				m_iceSprite.position = tool.currentCollider.transform.position;

				// Tweening to the current scale changes nothing and only times the 1.7 s before
				// the tool returns.
				m_iceSprite.DOScale(m_iceSprite.localScale.x,0.2f).SetDelay(1.5f).OnComplete(()=>{
					
					drager = tool.GetComponent<UGUIDrag>();
					tool.SetDragEnable(true);
					if(m_iceSprite) {
						Destroy(m_iceSprite.gameObject);
					}
					drager.dragTarget.gameObject.SetActive(true);
					drager.dragTarget.localScale = Vector3.one;
					drager.BackPosition();
					drager.releaseAutoBack = true;
	            });
			}
		}
	}

	public void OnToothpasteTool(CollisionTriggerTool tool)
	{
		if(m_tool == null && tool.currentCollider)
		{ 	
			AudioManager.Instance.PlaySoundEffect("Tools/ointment_use");

			if(toothpastePrefab) {
				Transform slurry = Instantiate(toothpastePrefab);
				slurry.parent = tool.currentCollider.transform.parent;
				slurry.localPosition = tool.currentCollider.transform.localPosition;
				
				SpriteRenderer sr = slurry.GetComponent<SpriteRenderer>();
				slurry.localScale = Vector3.zero;
					
				slurry.DOScale(toothpastePrefab.localScale,0.5f);
				// The slurry grows over 0.5 s, then fades out from 2 s to 3 s and is destroyed.
				sr.DOFade(0f,1f).SetDelay(2f).OnComplete(()=>{
					Destroy(sr.gameObject);
				});
			}

			// 0.61 lets only iced pimples at 0.6 finish. Destroying the collider stops any tool
			// from reacting to that pimple again.
			if(tool.currentCollider.transform.localScale.x <= 0.61f)
			{
				ParticleSystem particle = Instantiate(Resources.Load<ParticleSystem>("PimpleParticle"));
				// The burst starts 2 s in, as the slurry begins fading, and the object is
				// destroyed at 3 s.
				particle.startDelay = 2f;
				particle.transform.parent = this.transform;
				particle.transform.localScale = Vector3.one;
				particle.transform.position = tool.currentCollider.transform.position;
				Destroy(particle.gameObject,3f);
				
				tool.currentCollider.transform.DOScale(0.4f,0.2f);
				Destroy(tool.currentCollider);
				m_pimpleCount ++;
				if(m_pimpleCount == 4)
				{
					AudioManager.Instance.PlaySoundEffect("InGame/Goodjob");
				}
			}
			else{
				tool.currentCollider.enabled = false;
			}
		}
	}	
}
