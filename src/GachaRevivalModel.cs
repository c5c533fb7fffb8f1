/*
 * Lists revival gachas and adapts each entry to the event banner interface. The banner path, term
 * and caution come from the entry's own fields, while the link type is fixed to NONE and the news
 * URL to an empty string.
 */
using System;
using System.Collections.Generic;

public class GachaRevivalModel
{
	public List<GachaRevivalGachaModel> gachaList;
	public string description;
}

public class GachaRevivalGachaModel : UI_GachaEventBanner.IGachaBannerModel
{
	public enum GachaType
	{
		Chara = 1,
		Weapon = 2,
	}

	public int id;
	public string revivalImg;
	public string bannerImg;
	public int gachaType;
	/// <summary>
	/// Defaults to an empty array, not null.
	/// </summary>
	public int[] ticketIds = new int[0];
	public string bannerDurationText = string.Empty; // バナー上のテキスト
	public string bannerWarningText = string.Empty; // バナーの注意事項
	public string comingSoonText = string.Empty; // まだ開催されていないガチャ用予告文
	public string openScheduled = string.Empty; // 開催予定日告知文

	string UI_GachaEventBanner.IGachaBannerModel.PathBannerImg { get { return this.PathRevivalImg; } }
	GachaMaster.LINK_TYPE UI_GachaEventBanner.IGachaBannerModel.LinkType { get { return GachaMaster.LINK_TYPE.NONE; } }
	string UI_GachaEventBanner.IGachaBannerModel.NewsLinkUrl { get { return string.Empty; } }
	string UI_GachaEventBanner.IGachaBannerModel.Term { get { return this.bannerDurationText; } }
	string UI_GachaEventBanner.IGachaBannerModel.Caution { get { return this.bannerWarningText; } }


	/// <summary>ガチャ画像のパスを取得する. bannerImg があればそれを優先する</summary>
	public string PathRevivalImg
	{
		// Both helpers return null for an empty name, so ?? falls through. With bannerImg "a.png"
		// set, the banner path wins. With only revivalImg "b.png" set, the result is the Revival
		// folder path. With neither set, the result is null.
		get { return this.GetBannerPath() ?? this.GetRevivalBannerPath(); }
	}

	/// <summary>以前の方式で使われている画像を使っているかどうかを取得する</summary>
	public bool IsOldStyleBanner
	{
		// True only when revivalImg is set and bannerImg is not, which is exactly when
		// PathRevivalImg takes the Revival folder path.
		get { return !string.IsNullOrEmpty(this.revivalImg) && string.IsNullOrEmpty(this.bannerImg); }
	}
	private string GetRevivalBannerPath()
	{
		return !string.IsNullOrEmpty(this.revivalImg) ? "TexturesDL/Gacha/Revival/" + this.revivalImg : null;
	}
	private string GetBannerPath()
	{
		return !string.IsNullOrEmpty(this.bannerImg) ? GachaInfoModel.GetBannerPath(this.bannerImg) : null;
	}

	public GachaType Type { get { return (GachaType)gachaType; } }
}
