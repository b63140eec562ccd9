/*
 * Holds the party room's sprite layers and the horizontal map pan across three zones. NextZone and
 * PrevZone step m_currentZone and tween the map; MapMoved then asks the UI controller to show that
 * zone's icon bar and arrows. Each Change method records a chosen index, plays a sound and streams
 * a PNG from streaming assets into one or more renderers through LoadTexture. LoadTexture's
 * callback starts or stops the renderer's child particles. SaveChanged copies the recorded indices
 * to GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RoomDecViewController : MonoBehaviour
{
	public Transform map;
	public SpriteRenderer stage;
	public SpriteRenderer balloon1;
	public SpriteRenderer balloon2;
	public SpriteRenderer balloon3;
	public SpriteRenderer balloon4;

	public SpriteRenderer line;
	public SpriteRenderer partyTitle;

	public SpriteRenderer soundsTopL;
	public SpriteRenderer soundsTopR;
	public SpriteRenderer soundsBottomL;
	public SpriteRenderer soundsBottomR;
	public SpriteRenderer lighting;

	public SpriteRenderer decoration;

	/// <summary>
	/// -1 means no zone yet, so the first NextZone lands on zone 0.
	/// </summary>
	int m_currentZone = -1;

	/// <summary>
	/// Each index stays -1 until its Change method runs, and SaveChanged writes -1 for any layer
	/// never chosen.
	/// </summary>
	int m_soundIndex = -1;
	int m_partyTitleIndex = -1;
	int m_LineIndex = -1;
	int m_lightingIndex = -1;
	int m_balloon1Index = -1;
	int m_balloon2Index = -1;
	int m_balloon3Index = -1;
	int m_DecoraIndex = -1;

	void Start()
	{
		// The map starts just right of zone 0's x 5, so the first NextZone makes a short slide in.
		map.localPosition = new Vector3(5.8f, 0f, 0f);
	}

	public void Init()
	{
		stage.sprite = BasePageManager.cacheSprite["Party/stage_d.png"];
	}

	public void NextZone()
	{
		++m_currentZone;
		// Killing the previous pan drops its OnComplete, so MapMoved runs once, when this move
		// ends.
		map.DOKill();
		// Zone x targets are 5, 0 and -8.5; any other value after the increment starts no move and
		// so never calls MapMoved.
		switch (m_currentZone)
		{
			case 0:
				map.DOLocalMoveX(5f, 1f)
				.SetEase(Ease.OutCubic)
				.OnComplete(MapMoved);
				break;
			case 1:
				map.DOLocalMoveX(0f, 1f)
				.SetEase(Ease.OutCubic)
				.OnComplete(MapMoved);
				break;
			case 2:
				map.DOLocalMoveX(-8.5f, 1f)
				.SetEase(Ease.OutCubic)
				.OnComplete(MapMoved);

				// Reaching the last zone brings in the finish button alongside the pan.
				RoomDecManager.Instance.uiController.ShowFinishBtn();
				break;
		}
	}

	public void PrevZone()
	{
		map.DOKill();
		--m_currentZone;
		switch (m_currentZone)
		{
			case 0:
				map.DOLocalMoveX(5f, 1f)
				.SetEase(Ease.OutCubic)
				.OnComplete(MapMoved);
				break;
			case 1:
				map.DOLocalMoveX(0f, 1f)
					.SetEase(Ease.OutCubic)
					.OnComplete(MapMoved);

				// Stepping back from zone 2 to zone 1 hides the finish button again.
				RoomDecManager.Instance.uiController.HideFinishBtn();
				break;
		}
	}

	void MapMoved()
	{
		// Zone 0 gets only a next arrow, zone 2 only a prev arrow, and zone 1 both.
		switch (m_currentZone)
		{
			case 0:
				RoomDecManager.Instance.uiController.ShowZone1TypeBar();
				RoomDecManager.Instance.uiController.ShowNextBtn();
				break;
			case 1:
				RoomDecManager.Instance.uiController.ShowZone2TypeBar();
				RoomDecManager.Instance.uiController.ShowNextBtn();
				RoomDecManager.Instance.uiController.ShowPrevBtn();
				break;
			case 2:
				RoomDecManager.Instance.uiController.ShowZone3TypeBar();
				RoomDecManager.Instance.uiController.ShowPrevBtn();
				break;
		}
	}

	public void SaveChanged()
	{
        GameManager.Instance.soundIndex = m_soundIndex;
        GameManager.Instance.partyTitleIndex = m_partyTitleIndex;
        GameManager.Instance.lineIndex = m_LineIndex;
        GameManager.Instance.lightingIndex = m_lightingIndex;
        GameManager.Instance.balloon1Index = m_balloon1Index;
        GameManager.Instance.balloon2Index = m_balloon2Index;
        GameManager.Instance.balloon3Index = m_balloon3Index;
        GameManager.Instance.decoraIndex = m_DecoraIndex;
	}

	public void ChangeSound(int index)
	{
		m_soundIndex = index;

		GamePageManager.gamePageInstance.PlayRandomSound();

		// Top-left and top-right both load the s_top image, and the bottom pair both load
		// s_bottom. Each renderer gets its own load and its own particle callback.
		var file = "Party/sounds/s_top_" + index + ".png";
		StartCoroutine(LoadTexture(file, soundsTopL, (flag) =>
		{
			if (flag)
			{
				soundsTopL.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				soundsTopL.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));

		file = "Party/sounds/s_top_" + index + ".png";
		StartCoroutine(LoadTexture(file, soundsTopR, (flag) =>
		{
			if (flag)
			{
				soundsTopR.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				soundsTopR.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));

		file = "Party/sounds/s_bottom_" + index + ".png";
		StartCoroutine(LoadTexture(file, soundsBottomL, (flag) =>
		{
			if (flag)
			{
				soundsBottomL.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				soundsBottomL.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));

		file = "Party/sounds/s_bottom_" + index + ".png";
		StartCoroutine(LoadTexture(file, soundsBottomR, (flag) =>
		{
			if (flag)
			{
				soundsBottomR.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				soundsBottomR.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));
	}

	public void ChangePartyTitle(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_partyTitleIndex = index;
		// Single-layer changes play particles only on success and leave them as they are on
		// failure.
		var file = "Party/foodbroad/p_" + index + "_d.png";
		StartCoroutine(LoadTexture(file, partyTitle, flag =>
		{
			if (flag)
			{
				partyTitle.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ChangeColorLine(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_LineIndex = index;
		var file = "Party/lines/ln_" + index + ".png";
		StartCoroutine(LoadTexture(file, line, flag =>
		{
			if (flag)
			{
				line.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ChangeColorLight(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_lightingIndex = index;
		var file = "Party/light/lt_" + index + "_1.png";
		StartCoroutine(LoadTexture(file, lighting, flag =>
		{
			if (flag)
			{
				lighting.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ChangeBalloon1(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_balloon1Index = index;
		// One balloon choice fills two renderers: suffix _a goes into balloon1 and _b into
		// balloon2.
		var file = "Party/balloon/b_" + index + "_a.png";
		StartCoroutine(LoadTexture(file, balloon1, flag =>
		{
			if (flag)
			{
				balloon1.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				balloon1.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));

		file = "Party/balloon/b_" + index + "_b.png";
		StartCoroutine(LoadTexture(file, balloon2, flag =>
		{
			if (flag)
			{
				balloon2.GetComponentInChildren<ParticleSystem>().Play();
			}
			else
			{
				balloon2.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}));
	}

	public void ChangeBalloon2(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_balloon2Index = index;
		// The balloon2 index draws on balloon3 with suffix _c, and ChangeBalloon3 below draws on
		// balloon4 with _d.
		var file = "Party/balloon/b_" + index + "_c.png";
		StartCoroutine(LoadTexture(file, balloon3, flag =>
		{
			if (flag)
			{
				balloon3.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ChangeBalloon3(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		m_balloon3Index = index;
		var file = "Party/balloon/b_" + index + "_d.png";
		StartCoroutine(LoadTexture(file, balloon4, flag =>
		{
			if (flag)
			{
				balloon4.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ChangeDecoration(int index)
	{
		GamePageManager.gamePageInstance.PlayRandomSound();
		// The stored and loaded index is one less than the argument: index 3 loads dc_2_1.png and
		// saves 2.
		index--;
		m_DecoraIndex = index;
		var file = "Party/decoration/dc_" + index + "_1.png";
		StartCoroutine(LoadTexture(file, decoration, flag =>
		{
			if (flag)
			{
				decoration.GetComponentInChildren<ParticleSystem>().Play();
			}
		}));
	}

	public void ShowAll()
	{
		// Pans back to zone 0's x 5 over 3 s after a 0.5 s wait, at constant speed.
		map.DOLocalMoveX(5f, 3f)
		.SetDelay(0.5f)
		.SetEase(Ease.Linear);
	}

	IEnumerator LoadTexture(string url, SpriteRenderer sr, Action<bool> callBack = null)
	{
		// The relative path is appended directly to FileUtil.streamingAssetPath.
		var www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;

		if (www.isDone)
		{
			// The current sprite and its texture are destroyed as soon as the request finishes and
			// before the error check, so the old image is released whether or not the new one
			// loads.
			if (sr.sprite && sr.sprite.texture)
			{
				DestroyImmediate(sr.sprite.texture, false);
				DestroyImmediate(sr.sprite, false);
			}
			if (www.error == null || www.error.Length == 0)
			{
				// The pivot is the center and 100 pixels map to one unit, so a 400x200 image spans
				// 4x2 units.
				var tex = www.textureNonReadable;
				tex.wrapMode = TextureWrapMode.Clamp;
				sr.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.one * 0.5f, 100f);
				if (callBack != null)
				{
					callBack(true);
				}
			}
			else if (callBack != null)
			{
				{
					// Passing false lets callers stop particles when the image fails to load.
					callBack(false);
				}
			}
		}

		// Dispose runs on every path once the request returns.
		www.Dispose();
	}
}
