using UnityEngine;

/// <summary>
/// Banner of a gacha: its image, period and notes; a tap opens the gacha's news page when it
/// links to one.
/// </summary>
public class UI_GachaEventBanner : MonoBehaviour
{
	/// <summary>
	/// What a banner needs to know about its gacha.
	/// </summary>
	public interface IGachaBannerModel
	{
		string PathBannerImg { get; }
		GachaMaster.LINK_TYPE LinkType { get; }
		string NewsLinkUrl { get; }
		string Term { get; }
		string Caution { get; }
	}

	[SerializeField]
	private UITexture m_TextureBanner;
	[SerializeField]
	private UILabel m_LabelTerm;
	[SerializeField]
	private UILabel m_LabelCaution;

	private IGachaBannerModel m_Model;

	public IGachaBannerModel Model { get { return m_Model; } }

	public void Setup(IGachaBannerModel model, AssetsModel assets)
	{
		m_Model = model;
		AssetModel asset;
		Texture texture = null;
		if (assets != null && !string.IsNullOrEmpty(model.PathBannerImg) && assets.results.TryGetValue(model.PathBannerImg, out asset) && asset != null)
		{
			texture = asset.asset as Texture;
		}
		m_TextureBanner.mainTexture = texture;
		m_LabelTerm.text = model.Term;
		m_LabelCaution.text = model.Caution;
	}

	void OnClick()
	{
		if (m_Model != null && m_Model.LinkType == GachaMaster.LINK_TYPE.NEWS)
		{
			Singleton<NotificationManager>.I.Open(m_Model.NewsLinkUrl, null, true);
		}
	}
}
