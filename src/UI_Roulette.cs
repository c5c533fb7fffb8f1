using UnityEngine;

/// <summary>
/// The login roulette: set up with the roulette the server drew, shown over its own camera, optionally
/// on a background object. Its root is shown when the roulette is played.
/// </summary>
public class UI_Roulette : MonoBehaviour
{
	public GameObject m_Root;

	private RouletteModel.Param m_Param;
	private GameObject m_BackGroundObj;

	/// <summary>The campaign bonus of the login bonus that brought the roulette, if any.</summary>
	public DailyBonusModel.CampaignBonus CampaignBonus { get; set; }

	/// <summary>The player's total login days shown with the roulette; -1 when unknown.</summary>
	public int TotalLoginCount { get; set; }

	public bool IsBgEnable { get; set; }


	void Awake()
	{
		TotalLoginCount = -1;
		if (m_Root == null)
		{
			m_Root = gameObject;
		}
	}

	public void Setup(RouletteModel.Param param)
	{
		m_Param = param;
	}

	public void SetBackGroundObj(GameObject backGroundObj)
	{
		if (m_BackGroundObj != null)
		{
			Destroy(m_BackGroundObj);
		}
		m_BackGroundObj = backGroundObj;
	}

	void OnDestroy()
	{
		if (m_BackGroundObj != null)
		{
			Destroy(m_BackGroundObj);
		}
	}
}
