using System.Collections.Generic;

public static class UI_BingoUtil 
{
	/// <summary> ビンゴの背景、ロゴ画像のパステンプレート. </summary>
	private static readonly string BINGO_TEXTURE_PATH = "TexturesDL/Bingo/{0}.png";
	/// <summary> エフェクトパステンプレート. </summary>
	private static readonly string BINGO_LOGO_EFFECT_PATH = "Logo/Prefabs/Bingo/{0}.prefab";
	/// <summary> 使用するアニメーション. </summary>
	private static readonly string BINGO_ANIMATOPN_PATH = "Logo/Prefabs/Bingo/UI_BingoMissionSheet.controller";

	/// <summary> ビンゴ画像のパスを取得します. </summary>
	/// <returns>The bingo asset path.</returns>
	/// <param name="assetName">Texture名</param>
	public static string GetBingoTexturePath(string assetName)
	{
		// For example, "bg01" gives "TexturesDL/Bingo/bg01.png".
		return string.Format(BINGO_TEXTURE_PATH, assetName);
	}
	/// <summary> ビンゴエフェクトのパスを取得します. </summary>
	/// <returns>The logo effect path.</returns>
	/// <param name="name">Name.</param>
	public static string GetLogoEffectPath(string name)
	{
		return string.Format( BINGO_LOGO_EFFECT_PATH, name );
	}
	/// <summary> ビンゴのシートに使用するアニメパスを取得します. </summary>
	/// <returns>The sheet animator path.</returns>
	public static string GetBingoAnimationPath()
	{
		return BINGO_ANIMATOPN_PATH;
	}
	/// <summary> 事前読み込み用のパスを取得します. </summary>
	/// <param name="bingoInfo">Bingo info.</param>
	/// <param name="paths">Paths.</param>
	public static void GetPreloadPaths(List<BingoInfoModel.SheetInfo> bingoInfo, ref List<string> paths)
	{
		// A null list is replaced, so callers may pass null and still get the result back through
		// ref.
		if (paths == null)
		{
			paths = new List<string>();
		}

		// A null sheet list still adds the shared bingo effect and clear sound.
		if (bingoInfo != null)
		{
			for (var i = 0; i < bingoInfo.Count; ++i)
			{
				var info = bingoInfo[i];

				paths.Add(GetBingoTexturePath(info.bgAsset));
				paths.Add(GetBingoTexturePath(info.logoAsset));
			}
		}

		paths.Add(AssetModel.Effect.GetAssetPath(UI_BingoMissionSheetItem.BINGO_EFFECT_ID));
		paths.Add(AssetModel.Sound.GetAssetPath(UI_BingoMissionSheetItem.BINGO_CLEAR_SE));
	}
	/// <summary> リザルト演出用のパスを取得します. </summary>
	/// <param name="bingoInfo">Bingo info.</param>
	/// <param name="paths">Paths.</param>
	public static void GetResultPreloadPaths(List<BingoInfoModel.SheetInfo> bingoInfo, ref List<string> paths)
	{
		if (paths == null)
		{
			paths = new List<string>();
		}

		// Includes every path from GetPreloadPaths, then the result animation, logo effects and
		// sounds.
		GetPreloadPaths(bingoInfo, ref paths);
		paths.Add(GetBingoAnimationPath());
		paths.Add(BingoEffectType.Bingo.ToAssetPath());
		paths.Add(BingoEffectType.Complete.ToAssetPath());
		paths.Add(BingoEffectType.Next.ToAssetPath());
		paths.Add(AssetModel.Sound.GetAssetPath("dl_open_monster_book"));
		paths.Add(AssetModel.Sound.GetAssetPath("dl_live_audience_decresc"));
		paths.Add(AssetModel.Sound.GetAssetPath("dl_roulette_result"));
		// bingoInfo may be null here, as in GetPreloadPaths.
		for (var i = 0; bingoInfo != null && i < bingoInfo.Count; ++i)
		{
			bingoInfo[i].GetSeNames(paths);
		}
	}
	/// <summary> アセットパスに変換します. </summary>
	/// <param name="type">Type.</param>
	public static string ToAssetPath(this BingoEffectType type)
	{
		return GetLogoEffectPath(ToAssetName(type));
	}
	/// <summary> アセット名へ変換します. </summary>
	/// <param name="type">Type.</param>
	private static string ToAssetName(BingoEffectType type)
	{
		// Any type not listed gives an empty asset name.
		switch (type)
		{
		case BingoEffectType.Bingo:
			return "logo_bingo_bingo";
		case BingoEffectType.Complete:
			return "logo_bingo_complete";
		case BingoEffectType.Next:
			return "logo_bingo_next";
		}

		return string.Empty;
	}
}
