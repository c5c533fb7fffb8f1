using UnityEngine;

/// <summary>
/// A boss HP bar of the HUD. Boss bars stack from the top; a bar takes the first free place when
/// it is made and frees it when destroyed.
/// </summary>
public class UI_BossLife : MonoBehaviour
{
	private void Awake()
	{
		if (!Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.InGameUI == null)
		{
			return;
		}
		UI_InGame ui = Singleton<InGameManager>.I.InGameUI;
		int index = ui.CurrentBossHpIndex;
		Vector3 pos = transform.localPosition;
		pos.y = ui.CurrentBossHpBarOffset;
		transform.localPosition = pos;
		ui.OnBossHpBarInstantiated(this, index);
	}

	private void OnDestroy()
	{
		if (Singleton<InGameManager>.IsValid() && Singleton<InGameManager>.I.InGameUI != null)
		{
			Singleton<InGameManager>.I.InGameUI.OnBossHpBarDestroyed(this);
		}
	}
}
