using System;
using UnityEngine;

/// <summary>
/// A row of the helper list that offers a monster as helper: its thumbnail and leader skill; a tap
/// chooses it.
/// </summary>
public class UI_HelperMonsterListItem : MonoBehaviour, IFriendListItem
{
	private const string PREFAB_PATH = "UI/Prefabs/UI_HelperMonsterListItem";

	[SerializeField]
	private UITexture m_MonsterIcon;
	[SerializeField]
	private UISprite m_Badge;
	[SerializeField]
	private UILabel m_SkillDescription;

	private Action m_OnSelect;

	public HelperMonsterInfo HelperMonsterInfo { get; private set; }

	public static UI_HelperMonsterListItem Create(Transform parent)
	{
		GameObject itemObject = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
		itemObject.transform.parent = parent;
		itemObject.transform.localScale = Vector3.one;
		return itemObject.GetComponent<UI_HelperMonsterListItem>();
	}

	public void Setup(HelperMonsterItemSetupInfo setupInfo, Action onSelect)
	{
		HelperMonsterInfo = setupInfo.helperMonsterInfo;
		m_OnSelect = onSelect;

		m_Badge.atlas = setupInfo.atlas;
		m_SkillDescription.text = HelperMonsterInfo.leaderSkill.lsDesc;
		Singleton<ResourceManager>.I.LoadAsyncRequest(AssetModel.Monster.GetThumbnailAssetPath(HelperMonsterInfo.monster.id), this, delegate(AssetModel ret)
		{
			if (this != null && ret.asset != null)
			{
				m_MonsterIcon.mainTexture = ret.asset as Texture;
			}
		});
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	/// <summary>
	/// A monster row has a single page.
	/// </summary>
	public void ChangePage()
	{
	}

	private void OnClick()
	{
		Util.SafeInvoke(m_OnSelect);
	}
}
