/*
 * Sets up a skill button's icon and slot label from a slot number and skill category, and dims or
 * disables it on request. Setup swaps sprites only when the slot or category changes.
 * SetSkillEnable and SetColorA share one colour whose alpha is applied to both sprites and both
 * warning icons.
 */
using UnityEngine;

public class UI_SkillButtonEx2d : MonoBehaviour
{
	[SerializeField]
	public UIButton button;

	[SerializeField]
	public exSprite sprite;

	[SerializeField]
	public exSprite label;

	[SerializeField]
	public GameObject notEnoughSpIcon;

	[SerializeField]
	public GameObject banSkillIcon;

	private int _category = -1;

	private int _slotNo = -1;

	private Color _color = new Color(1f, 1f, 1f, 1f);

	public int Category
	{
		get
		{
			return _category;
		}
	}

	public int SlotNo
	{
		get
		{
			return _slotNo;
		}
	}

	public void Setup(int slotNo, Refer.ActionSkillCategory category)
	{
		// Skips the atlas lookups when neither slot nor category changed; the cached values start
		// at -1 so the first call always runs.
		if (slotNo != _slotNo || (int)category != _category)
		{
			exAtlas atlas = sprite.atlas;
			exAtlas labelAtlas = label.atlas;
			string spriteName = string.Empty;
			string labelSpriteName = string.Empty;
			_category = (int)category;
			switch (category)
			{
			case Refer.ActionSkillCategory.NearAttack:
				spriteName = "btn_skill_nearattack";
				break;
			case Refer.ActionSkillCategory.FarAttack:
				spriteName = "btn_skill_farattack";
				break;
			case Refer.ActionSkillCategory.Reinforcement:
				spriteName = "btn_skill_reinforcement";
				break;
			case Refer.ActionSkillCategory.Heal:
				spriteName = "btn_skill_heal";
				break;
			case Refer.ActionSkillCategory.OperationAttack:
				spriteName = "btn_skill_operation";
				break;
			case Refer.ActionSkillCategory.ChangeForm:
				spriteName = "btn_skill_change";
				break;
			}
			sprite.SetSprite(atlas, atlas.GetIndexByName(spriteName), false);
			_slotNo = slotNo;
			// Slots 0 and 1 get numbered labels 50 wide; any other slot gets the change or weapon
			// label, 65 wide.
			switch (slotNo)
			{
			case 0:
				labelSpriteName = "auto_text_skill1";
				label.width = 50f;
				break;
			case 1:
				labelSpriteName = "auto_text_skill2";
				label.width = 50f;
				break;
			default:
				if (category == Refer.ActionSkillCategory.ChangeForm)
				{
					labelSpriteName = "auto_text_change";
					label.width = 65f;
				}
				else
				{
					labelSpriteName = "auto_text_skillweapon";
					label.width = 65f;
				}
				break;
			}
			label.SetSprite(labelAtlas, labelAtlas.GetIndexByName(labelSpriteName), false);
		}
	}

	/// <summary>
	/// With flag false both icons hide; with flag true sp picks the not-enough-SP icon, otherwise
	/// the banned icon.
	/// </summary>
	public void SetSkillInvalidActive(bool flag, bool sp = true)
	{
		notEnoughSpIcon.SetActive(flag && sp);
		banSkillIcon.SetActive(flag && !sp);
	}

	public void SetSkillEnable(bool enable)
	{
		button.isEnabled = enable;
		SetColorA((!enable) ? 0.5f : 1f);
	}

	public void SetColorA(float alpha)
	{
		// RGB stays white, so only transparency changes; icons without an exSprite are left
		// untouched.
		float a = Mathf.Clamp(alpha, 0f, 1f);
		_color.a = a;
		sprite.color = _color;
		label.color = _color;
		exSprite iconSprite = notEnoughSpIcon.GetComponent<exSprite>();
		if (iconSprite != null)
		{
			iconSprite.color = _color;
		}
		iconSprite = banSkillIcon.GetComponent<exSprite>();
		if (iconSprite != null)
		{
			iconSprite.color = _color;
		}
	}
}
