/*
 * Shows one line-reward row. Apply derives a state from the current line count and the row's line
 * number, then picks the base sprite and the clear and new markers from that state, shows the
 * reward icon, and fills in the line text and reward name.
 */
using UnityEngine;

public class UI_EventBingoMissionConfirmItem : MonoBehaviour
{
	#region SerializeField
	[SerializeField] private UISprite m_baseSprite;
	[SerializeField] private UILabel m_lineText;
	[SerializeField] private UILabel m_nameText;
	[SerializeField] private Transform m_iconRoot;
	[SerializeField] private GameObject m_newObj;
	[SerializeField] private GameObject m_clearObj;
	#endregion SerializeField

	/// <summary>
	/// The suffix is the State value as an integer, so sprites for suffixes 1 to 3 must exist.
	/// </summary>
	private static readonly string BASE_SPRITE_NAME = "bingo_nextbase_{0}";
	private static readonly string LINE_TEXT = "{0}빙고 예";

	/// <summary>
	/// The values start at 1 and form the sprite name suffix through GetBaseSpriteName.
	/// </summary>
	private enum State
	{
		/// <summary> クリア状態 </summary>
		Cleared = 1,
		/// <summary> ネクスト状態 </summary>
		Next,
		/// <summary> デフォルト状態 </summary>
		Def,
	}

	private UI_TownMissionIcon m_icon;

	public void Apply(BingoInfoModel.LineRewardInfo lineReward, int currentLineNum)
	{
		State state = GetState(currentLineNum, lineReward.lineNum);
		m_baseSprite.spriteName = GetBaseSpriteName(state);
		m_clearObj.TrySetActive(state == State.Cleared);
		m_newObj.TrySetActive(state == State.Next);

		// The icon is created once per row and reused on later Apply calls.
		if (m_icon == null)
		{
			m_icon = UI_Util.CreateUI<UI_TownMissionIcon>(m_iconRoot);
		}

		m_icon.SetTownMission(lineReward.mission);

		m_lineText.text = string.Format(LINE_TEXT, lineReward.lineNum);
		m_nameText.text = lineReward.mission.rewardName;
	}


	private State GetState(int currentLineNum, int lineNum)
	{
		if (lineNum <= currentLineNum)
		{
			return State.Cleared;
		}
		else if (currentLineNum+1 == lineNum)
		{
			return State.Next;
		}
		return State.Def;
	}

	private string GetBaseSpriteName(State state)
	{
		return string.Format(BASE_SPRITE_NAME, (int)state);
	}
}
