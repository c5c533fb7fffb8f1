using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result screen of a quest: the gold and soul earned, the drops, the play time, the longest
/// chain and the score. Game types with a result of their own (tower, racing) derive from it. OK
/// closes it.
/// </summary>
public class UI_ResultGameTypeBase : MonoBehaviour
{
	public const int DropColumnNum = 8;
	public static readonly Vector3 DropMarginH = Vector3.right * 80f;
	public static readonly Vector3 DropMarginV = Vector3.down * 80f;

	[SerializeField]
	protected UILabel m_LabelGold;
	[SerializeField]
	protected UILabel m_LabelSoul;
	[SerializeField]
	protected UILabel m_LabelPlayingTime;
	[SerializeField]
	protected UILabel m_LabelMaxChain;
	[SerializeField]
	protected UILabel m_LabelScore;
	[SerializeField]
	protected UILabel m_LabelDropNothing;
	[SerializeField]
	protected Transform m_DropRoot;

	protected List<UI_ResultDropItem.DropItemInfo> m_DropItemInfos = new List<UI_ResultDropItem.DropItemInfo>();
	private Action m_OnClose;

	/// <summary>
	/// Reads what the quest gave from the in-game result: drops of the same kind and id are shown
	/// as one slot with a count.
	/// </summary>
	public virtual void Setup(InGameManager.Result result, int score)
	{
		m_LabelGold.text = ((int)result.gold).ToString();
		m_LabelSoul.text = ((int)result.soul).ToString();
		m_LabelPlayingTime.text = UI_InGameTimeAttackRemainTime.FormatTime(result.PlayingTime / 1000f);
		m_LabelMaxChain.text = ((int)result.MaxChainNum).ToString();
		m_LabelScore.text = score.ToString();

		m_DropItemInfos.Clear();
		AddDrops(result.cardIds, UI_ResultDropItem.DropItemInfo.Type.Card);
		AddDrops(result.weaponIds, UI_ResultDropItem.DropItemInfo.Type.Weapon);
		AddDrops(result.itemIds, UI_ResultDropItem.DropItemInfo.Type.Item);
	}

	private void AddDrops(List<XorInt> ids, UI_ResultDropItem.DropItemInfo.Type type)
	{
		Dictionary<int, UI_ResultDropItem.DropItemInfo> byId = new Dictionary<int, UI_ResultDropItem.DropItemInfo>();
		foreach (int id in Util.XorIntListToIntArray(ids))
		{
			UI_ResultDropItem.DropItemInfo info;
			if (!byId.TryGetValue(id, out info))
			{
				info = new UI_ResultDropItem.DropItemInfo();
				info.type = type;
				if (type == UI_ResultDropItem.DropItemInfo.Type.Item)
				{
					info.texturePath = ItemModel.GetImagePath(id);
				}
				byId.Add(id, info);
				m_DropItemInfos.Add(info);
			}
			info.num++;
		}
	}

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		gameObject.SetActive(true);
		StartCoroutine(OpenImpl());
	}

	private IEnumerator OpenImpl()
	{
		m_LabelDropNothing.gameObject.SetActive(m_DropItemInfos.Count == 0);
		for (int i = 0; i < m_DropItemInfos.Count; i++)
		{
			UI_ResultDropItem.DropItemInfo info = m_DropItemInfos[i];
			if (!string.IsNullOrEmpty(info.texturePath))
			{
				info.texture = Singleton<ResourceManager>.I.Load(info.texturePath) as Texture2D;
			}
			GameObject dropItemObject = Instantiate(Resources.Load("UI/Prefabs/UI_ResultDropItem")) as GameObject;
			dropItemObject.transform.parent = m_DropRoot;
			dropItemObject.transform.localScale = Vector3.one;
			dropItemObject.transform.localPosition = DropMarginV * (i / DropColumnNum) + DropMarginH * (i % DropColumnNum);
			dropItemObject.GetComponent<UI_ResultDropItem>().Open(info);
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void OnClickOK(GameObject button)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}

	/// <summary>
	/// Tells the player which stamps the quest gave, and waits until the dialog is closed.
	/// </summary>
	protected IEnumerator ShowGetStamp(IList getStamps)
	{
		if (getStamps == null || getStamps.Count == 0)
		{
			yield break;
		}
		bool isClosed = false;
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, string.Format("STAMP x{0}", getStamps.Count), (Dialog.Result r) =>
		{
			isClosed = true;
		}, false);
		while (!isClosed)
		{
			yield return null;
		}
	}
}
