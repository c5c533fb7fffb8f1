using UnityEngine;

/// <summary>
/// Switches the area between its difficulty modes: each tap moves to the next mode and reloads the
/// area.
/// </summary>
public class UI_AreaDifficultButton : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ModeLabel;

	private void OnEnable()
	{
		m_ModeLabel.text = Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty.ToString();
	}

	private void OnClick()
	{
		AreaModel.Param.Difficulty next = Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty == AreaModel.Param.Difficulty.Normal
			? AreaModel.Param.Difficulty.Hard : AreaModel.Param.Difficulty.Normal;
		Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty = next;
		Singleton<GlobalDataManager>.I.m_NeedReloadAreaList = true;
		SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
	}

	/// <summary>
	/// Stops its tweens before the area screen goes away.
	/// </summary>
	public void CleanUp()
	{
		iTween.Stop(gameObject);
	}
}
