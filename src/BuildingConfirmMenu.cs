/*
 * Shows a confirm dialog for building or levelling up a building and reports the player's yes or
 * no through a one-shot callback. Open fills the labels from the building master and the matching
 * level entry, sets the carpenter range and then shows the object. Button presses arrive at
 * OnButton, which either steps the carpenter count or calls Finish. GetUseCarpenterNum returns the
 * chosen count, which is still readable after the menu closes.
 */
using System;
using UnityEngine;

/// <summary>
/// Asks to confirm building or levelling up a building: name, target level and cost; the number
/// of carpenters to put on it can be chosen (1 up to the free ones).
/// </summary>
public class BuildingConfirmMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UILabel m_CostLabel;
	[SerializeField]
	private UILabel m_CarpenterLabel;
	[SerializeField]
	private GameObject m_TutorialFinger;

	/// <summary>
	/// Set by Open and cleared by Finish, so each Open gets at most one reply.
	/// </summary>
	private Action<bool> m_OnComplete;
	private int m_UseCarpenterNum = 1;
	private int m_MaxCarpenterNum = 1;

	public void Open(int bId, int level, bool isLevelUp, Action<bool> onComplete)
	{
		m_OnComplete = onComplete;
		BuildingModel.Param data = Singleton<GlobalDataManager>.I.buildingMaster[bId];
		// When no level entry matches, info is null: the cost shows 0 and the count starts at 1.
		BuildingModel.BuildingInfo info = data.cityBuildlingLevelMasterArr.Find(o => o.bLevel == level);
		m_NameLabel.text = data.name;
		m_LevelLabel.text = "Lv." + level;
		m_CostLabel.text = info != null ? info.money.ToString() : "0";
		// Max with 1 keeps the range from being empty when no carpenter is free; 0 free gives a
		// range of 1 to 1.
		m_MaxCarpenterNum = Mathf.Max(1, Singleton<TownManager>.I.GetFreeCarpenterNum());
		// A default of 4 with 2 free carpenters clamps to 2.
		m_UseCarpenterNum = info != null ? Mathf.Clamp(Singleton<TownManager>.I.GetDefaultUseCarpenterNum(info), 1, m_MaxCarpenterNum) : 1;
		m_CarpenterLabel.text = m_UseCarpenterNum.ToString();
		gameObject.SetActive(true);
	}

	public void SetTutorial(bool isTutorial)
	{
		m_TutorialFinger.SetActive(isTutorial);
	}

	public int GetUseCarpenterNum()
	{
		return m_UseCarpenterNum;
	}

	private void Finish(bool result)
	{
		gameObject.SetActive(false);
		// The callback is taken and cleared before it is called, so a second button press cannot
		// fire it again.
		Action<bool> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, result);
	}

	/// <summary>
	/// Dispatches on the button object's name; names not listed here are ignored.
	/// </summary>
	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnYes":
			Finish(true);
			break;
		case "BtnNo":
			Finish(false);
			break;
		case "BtnCarpenterUp":
			// Up and down both keep the count within 1 to m_MaxCarpenterNum.
			m_UseCarpenterNum = Mathf.Min(m_UseCarpenterNum + 1, m_MaxCarpenterNum);
			m_CarpenterLabel.text = m_UseCarpenterNum.ToString();
			break;
		case "BtnCarpenterDown":
			m_UseCarpenterNum = Mathf.Max(m_UseCarpenterNum - 1, 1);
			m_CarpenterLabel.text = m_UseCarpenterNum.ToString();
			break;
		}
	}
}
