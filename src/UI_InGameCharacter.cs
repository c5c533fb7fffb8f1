using UnityEngine;

/// <summary>
/// Panel of one party character on the HUD: face icon, weapon icon base, attribute icon and the
/// character's HP and SP gauges, kept up to date every frame from the attached player.
/// </summary>
public class UI_InGameCharacter : MonoBehaviour
{
	public UI_FaceIcon icon;

	[SerializeField]
	protected exSprite hpGauge;
	[SerializeField]
	protected exSprite spGauge;
	[SerializeField]
	protected exSprite weaponIconBase;
	[SerializeField]
	protected exSprite attributeIcon;

	protected Player player;

	public Player Player
	{
		get { return player; }
	}

	public void AttachPlayer(Player target)
	{
		player = target;
	}

	/// <summary>
	/// The icon base shows the weapon type, e.g. "icon_base_3".
	/// </summary>
	public void SetIconBases(Refer.WeaponType weaponType)
	{
		SetSprite(weaponIconBase, "icon_base_" + (int)weaponType);
	}

	/// <summary>
	/// An advanced job shows its level on the base, e.g. "icon_base_3_adv2".
	/// </summary>
	public void SetAdvancedJobIconBases(Refer.WeaponType weaponType, int level)
	{
		SetSprite(weaponIconBase, "icon_base_" + (int)weaponType + "_adv" + level);
	}

	/// <summary>
	/// An attribute of zero or less (a plain weapon) hides the attribute icon; 3 shows "att_03".
	/// </summary>
	public void SetupAttribute(int attribute)
	{
		if (attributeIcon == null)
		{
			return;
		}
		attributeIcon.gameObject.SetActive(attribute > 0);
		if (attribute > 0)
		{
			SetSprite(attributeIcon, "att_" + attribute.ToString("D2"));
		}
	}

	private static void SetSprite(exSprite sprite, string spriteName)
	{
		if (sprite == null || sprite.atlas == null)
		{
			return;
		}
		int index = sprite.atlas.GetIndexByName(spriteName);
		if (index >= 0 && sprite.index != index)
		{
			sprite.SetSprite(sprite.atlas, index, false);
			sprite.Commit();
		}
	}

	protected virtual void Update()
	{
		if (player == null)
		{
			return;
		}
		float hpRate = 0f;
		float spRate = 0f;
		// Dead characters and enemy puppets show empty gauges.
		if (!player.IsDead() && !player.IsEnemyPuppet)
		{
			hpRate = player.MaxHp > 0 ? Mathf.Clamp01((float)player.Hp / (float)player.MaxHp) : 0f;
			spRate = player.MaxSp > 0 ? Mathf.Clamp01((float)player.DisplaySp / (float)player.MaxSp) : 0f;
		}
		if (hpGauge != null)
		{
			hpGauge.scale = new Vector2(hpRate, 1f);
		}
		if (spGauge != null)
		{
			spGauge.scale = new Vector2(spRate, 1f);
		}
	}
}
