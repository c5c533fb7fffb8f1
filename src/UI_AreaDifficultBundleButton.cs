using UnityEngine;

/// <summary>
/// The difficulty switch of an area whose modes are bundled (switch button flag): it takes room in
/// the map's button column only while it shows.
/// </summary>
public class UI_AreaDifficultBundleButton : MonoBehaviour
{
	public bool IsShowUI()
	{
		return gameObject.activeSelf;
	}

	private void OnClick()
	{
		Singleton<GlobalDataManager>.I.m_NeedReloadAreaList = true;
		Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty = Singleton<GlobalDataManager>.I.m_CommonSaveData.LastQuestDifficulty == AreaModel.Param.Difficulty.Normal
			? AreaModel.Param.Difficulty.Hard : AreaModel.Param.Difficulty.Normal;
		SceneManager.ChangeOutGame(OutGameManager.Scene.Area);
	}

	public void CleanUp()
	{
		iTween.Stop(gameObject);
	}
}
