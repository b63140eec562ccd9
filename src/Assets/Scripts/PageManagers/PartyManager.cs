/*
 * Acts as the page manager for the party scene. Before preloading, it builds the list of theme
 * images from the indices stored on GameManager. After loading it enters the party module, moves
 * the view to its next zone and sends a screen event. Each Add helper turns one theme index into
 * one or two asset paths. All of them become centred, full-rect sprites except the decoration,
 * which loads as a Texture2D. The list goes to AddPreloadAssets before base.StartPreLoad runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PartyManager : GamePageManager
{
	/// <summary>
	/// Set in Awake, so the most recently awakened PartyManager wins.
	/// </summary>
	public static PartyManager Instance;
	[Space]
	public PartyViewController viewController;
	public PartyUIController uiController;

	void Awake()
	{
		Instance = this;
	}
	
	public override void StartPreLoad()
	{
		var assets = new List<BasePageManager.Asset>();
		AddSounds(assets);
		AddBalloon1(assets);
		AddBalloon2(assets);
		AddBalloon3(assets);
		AddColorLight(assets);
		AddPartyTitle(assets);
		AddDecoration(assets);
		AddLine(assets);
		AddPreloadAssets(assets);
		
		base.StartPreLoad();
	}

	void AddSounds(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.soundIndex;
		// For soundIndex 2 this gives "Party/sounds/s_top_2.png" and then
		// "Party/sounds/s_bottom_2.png".
		string assetPath = "Party/sounds/s_top_" + themeIndex + ".png";
		assets.Add(CreateAsset(assetPath));
		assetPath = "Party/sounds/s_bottom_" + themeIndex + ".png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddBalloon1(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.balloon1Index;
		string assetPath = "Party/balloon/b_" + themeIndex + "_a.png";
		assets.Add(CreateAsset(assetPath));
		// Balloon 1 loads both _a and _b images, while balloons 2 and 3 load only _a.
		assetPath = "Party/balloon/b_" + themeIndex + "_b.png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddBalloon2(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.balloon2Index;
		string assetPath = "Party/balloon/b_" + themeIndex + "_a.png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddBalloon3(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.balloon3Index;
		string assetPath = "Party/balloon/b_" + themeIndex + "_a.png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddColorLight(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.lightingIndex;
		string assetPath = "Party/light/lt_" + themeIndex + "_2.png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddPartyTitle(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.partyTitleIndex;
		string assetPath = "Party/foodbroad/p_" + themeIndex + "_d.png";
		assets.Add(CreateAsset(assetPath));
	}

	void AddDecoration(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.decoraIndex;
		string assetPath = "Party/decoration/dc_" + themeIndex + "_1.png";
		// Only this asset overrides the default Sprite type.
		assets.Add(CreateAsset(assetPath, BasePageManager.AssetType.Texture2D));
	}

	void AddLine(List<BasePageManager.Asset> assets)
	{
		int themeIndex = GameManager.Instance.lineIndex;
		string assetPath = "Party/lines/ln_" + themeIndex + ".png";
		assets.Add(CreateAsset(assetPath));
	}

	BasePageManager.Asset CreateAsset(string url, BasePageManager.AssetType type = BasePageManager.AssetType.Sprite)
	{
		// Pivot (0.5, 0.5) centres each sprite.
		return new BasePageManager.Asset() { path = url, pivot = Vector2.one * 0.5f, type = type, meshType = SpriteMeshType.FullRect };
	}

	protected override void Init()
	{
		viewController.Init();
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_noncore_party", false);
		
		viewController.MoveToNextZone();

		PluginManager.Instance.analyticsPlugin.SendScreenEvent("dailycare1.0_noncore_party");
	}
}
