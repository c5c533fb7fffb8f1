using System;
using UnityEngine;

/// <summary>
/// One square of the bingo sheet: its position number, the reward of its mission and the stamp
/// shown once the mission is cleared. A tap reports the square's mission to the sheet.
/// </summary>
public class UI_BingoMissionSheetItem : MonoBehaviour
{
	/// <summary>Effect played over a square that has just been cleared.</summary>
	public const int BINGO_EFFECT_ID = 5501;
	/// <summary>Sound played with the clear effect.</summary>
	public const string BINGO_CLEAR_SE = "dl_bingo_clear";

	[SerializeField]
	private UILabel m_LabelNumber;
	[SerializeField]
	private GameObject m_ObjStamp;
	[SerializeField]
	private GameObject m_ObjNew;
	[SerializeField]
	private Transform m_IconRoot;
	[SerializeField]
	private BoxCollider m_Collider;

	private BingoInfoModel.SquareInfo m_Square;
	private UI_TownMissionIcon m_Icon;

	public Action<TownMissionModel.Param> m_OnClick;

	public BingoInfoModel.SquareInfo Square { get { return m_Square; } }

	public void Apply(BingoInfoModel.SquareInfo square)
	{
		m_Square = square;
		m_LabelNumber.text = (square.position + 1).ToString();
		bool hasMission = square.mission != null;
		// A square that is achieved or cleared carries the stamp; a cleared one whose reward is
		// still pending also shows the new mark.
		m_ObjStamp.SetActive(hasMission && (square.mission.IsAchieved || square.mission.IsCleared));
		m_ObjNew.SetActive(square.IsCurrentClear());
		if (hasMission)
		{
			if (m_Icon == null)
			{
				m_Icon = UI_Util.CreateUI<UI_TownMissionIcon>(m_IconRoot);
			}
			m_Icon.SetTownMission(square.mission);
		}
	}

	public void SetButtonEnabled(bool isEnabled)
	{
		if (m_Collider != null)
		{
			m_Collider.enabled = isEnabled;
		}
	}

	void OnClick()
	{
		if (m_Square != null && m_OnClick != null)
		{
			m_OnClick(m_Square.mission);
		}
	}
}
