using UnityEngine;

/// <summary>
/// Watches the events of a tower relay (each party member climbs floors in turn): when a new
/// floor is reached, the member who cleared the last floor is marked as done on the HUD.
/// </summary>
public class TowerRelayEventObserver : MonoBehaviour
{
	public const string PrefabPath = "InGame/EventObserver/TowerRelayEventObserver";

	private int m_Floor = -1;

	private void Update()
	{
		if (!Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.InGameUI == null)
		{
			return;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		if (igm.TowerAttackFloorLevel == m_Floor)
		{
			return;
		}
		if (m_Floor > 0)
		{
			int uiSlotNo = igm.InGameUI.GetUISlotNo(igm.CurrentCharacterSlotNo);
			if (uiSlotNo >= 0 && uiSlotNo < igm.InGameUI.playerInfos.Length)
			{
				igm.InGameUI.playerInfos[uiSlotNo].SetRelayClear();
			}
		}
		m_Floor = igm.TowerAttackFloorLevel;
	}
}
