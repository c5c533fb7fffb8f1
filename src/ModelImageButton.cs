using UnityEngine;

/// <summary>
/// One choice of the model change menu (a building's model, a weapon's appearance or element):
/// its name, element and check mark. A tap checks it and clears the others through the menu.
/// </summary>
public class ModelImageButton : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UISprite m_SpriteElement;
	[SerializeField]
	private GameObject m_ObjCheck;

	public TownModel.ChangeModel m_changeModel;
	public string m_buildingModelName = string.Empty;
	public int m_weaponId;
	public int m_elem;

	private ChangeModelMenu m_Owner;
	private bool m_IsCheck;

	/// <summary>A building model.</summary>
	public void Open(TownModel.ChangeModel changeModel, ChangeModelMenu owner, bool isCheck)
	{
		m_changeModel = changeModel;
		m_buildingModelName = changeModel.modelId.ToString();
		m_LabelName.text = changeModel.modelChangeNo.ToString();
		m_Owner = owner;
		SetElement(0);
		SetCheck(isCheck);
	}

	/// <summary>A weapon appearance.</summary>
	public void Open(int weaponId, ChangeModelMenu owner, bool isCheck)
	{
		Open(weaponId, owner, isCheck, 0);
	}

	/// <summary>A weapon of another element (0 for none).</summary>
	public void Open(int weaponId, ChangeModelMenu owner, bool isCheck, int elem)
	{
		m_weaponId = weaponId;
		m_Owner = owner;
		m_LabelName.text = weaponId.ToString();
		SetElement(elem);
		SetCheck(isCheck);
	}

	private void SetElement(int elem)
	{
		m_elem = elem;
		if (m_SpriteElement != null)
		{
			m_SpriteElement.gameObject.SetActive(elem > 0);
			m_SpriteElement.spriteName = WeaponModel.Param.GetSpriteElementName(elem);
		}
	}

	private void SetCheck(bool isCheck)
	{
		m_IsCheck = isCheck;
		if (m_ObjCheck != null)
		{
			m_ObjCheck.SetActive(isCheck);
		}
	}

	public void SetCheckOn()
	{
		SetCheck(true);
	}

	public void SetCheckOff()
	{
		SetCheck(false);
	}

	public bool GetCurrentCheck()
	{
		return m_IsCheck;
	}

	void OnClick()
	{
		if (m_Owner == null)
		{
			return;
		}
		// a building's button has its model's name (m_changeModel is never null, as the engine serializes it)
		if (m_buildingModelName.Length > 0)
		{
			m_Owner.ChangeButton(m_buildingModelName);
		}
		else
		{
			m_Owner.ChangeButton(m_weaponId);
		}
	}
}
