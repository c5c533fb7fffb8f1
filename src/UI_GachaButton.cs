using UnityEngine;

/// <summary>
/// A draw button of a gacha panel: its image, the price in crystals or tickets, and the campaign
/// or free-draw balloon above it. Master is the gacha the button draws from.
/// </summary>
public class UI_GachaButton : MonoBehaviour
{
	/// <summary>
	/// What a draw button needs to know about its gacha.
	/// </summary>
	public interface IGachaButtonModel
	{
		int CrystalNum { get; }
		GachaCostItem CostItem { get; }
		string PathButtonImg { get; }
		string PathBalloonImg { get; }
		string CampaignDesc { get; }
		CampaignGachaInfo CampaignGachaInfo { get; }
		FreeGachaInfo FreeGachaInfo { get; }
		bool IsTutorialGacha { get; }
		void UpdateCampaignInfo(CampaignGachaInfo campaignInfo);
	}

	[SerializeField]
	private UITexture m_TextureButton;
	[SerializeField]
	private UITexture m_TextureBalloon;
	[SerializeField]
	private UILabel m_LabelPrice;
	[SerializeField]
	private UILabel m_LabelCampaign;

	private IGachaButtonModel m_Master;

	public IGachaButtonModel Master { get { return m_Master; } }

	public void Setup(IGachaButtonModel master, AssetsModel assets)
	{
		m_Master = master;
		m_TextureButton.mainTexture = GetTexture(assets, master.PathButtonImg);

		// A free draw or a campaign shows its balloon above the button.
		string balloon = master.FreeGachaInfo != null ? master.FreeGachaInfo.PathButtonTopImg : master.PathBalloonImg;
		Texture balloonTexture = GetTexture(assets, balloon);
		m_TextureBalloon.mainTexture = balloonTexture;
		m_TextureBalloon.gameObject.SetActive(balloonTexture != null);

		if (master.FreeGachaInfo != null)
		{
			m_LabelPrice.text = master.FreeGachaInfo.endDesc;
		}
		else if (master.CostItem != null)
		{
			m_LabelPrice.text = master.CostItem.name + " x" + master.CostItem.num;
		}
		else
		{
			m_LabelPrice.text = master.CrystalNum.ToString("#,0");
		}
		m_LabelCampaign.text = master.CampaignDesc ?? string.Empty;
	}

	private static Texture GetTexture(AssetsModel assets, string path)
	{
		AssetModel asset;
		if (assets != null && !string.IsNullOrEmpty(path) && assets.results.TryGetValue(path, out asset) && asset != null)
		{
			return asset.asset as Texture;
		}
		return null;
	}
}
