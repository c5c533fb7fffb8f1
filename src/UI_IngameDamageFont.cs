/*
 * Turns damage hits into floating damage text, either spawning it at once or handing it to a
 * damage aggregator, depending on flags read from the global config. Create builds the host object
 * and runs Init once, which sets up the aggregator, a small table of stacked offsets and the three
 * aggregation flags. DrawDamageText builds one parameter object for the main number and, when
 * there is elemental damage, a second "plus" object coloured by element. Without aggregation both
 * go straight to DamageDataAggregator.CreateDamageText; with aggregation they are passed as a pair
 * to the aggregator instance.
 */
using UnityEngine;

public class UI_IngameDamageFont : MonoBehaviour
{
	/// <summary>
	/// Parameter bundle for one piece of damage text; the non-aggregated path leaves attackerTeamId
	/// and isCriticalAggregate at their defaults (0 and false).
	/// </summary>
	public class DamageFontParam
	{
		public int victimId;

		public bool isPlus;

		public bool isWeakElement;

		public bool isRegistElement;

		public int damage_value;

		public Vector3 fontStartPosition;

		public Vector3 attacker_pos;

		public Vector3 offset2D;

		public DamageData.Efficacy damageEfficacy;

		public DamageFontBase.ColorType fontColorType;

		public bool isDigitAggregate;

		public bool isCriticalAggregate;

		public int attackerTeamId;
	}

	/// <summary>
	/// Number of entries built into OffsetVectors by Init.
	/// </summary>
	private int OffsetCount = 5;

	private bool Initialized;

	/// <summary>
	/// Step added per entry: entry i is OffsetBaseVector + i * this, so the five entries run
	/// (0,-20,0), (0,-36,0.05), (0,-52,0.1), (0,-68,0.15), (0,-84,0.2).
	/// </summary>
	private Vector3 OffsetUnitVector = new Vector3(0f, -16f, 0.05f);

	private Vector3 OffsetBaseVector = new Vector3(0f, -20f, 0f);

	private Vector3[] OffsetVectors;

	private int OffsetVectorCount;

	private bool m_DoAggregate;

	private bool m_doCriticalAggregate;

	private bool m_doDigitAggregate;

	private DamageDataAggregator m_Aggregator;

	/// <summary>
	/// Creates a new GameObject carrying this component under parent and initialises it, so callers
	/// get a ready factory.
	/// </summary>
	public static UI_IngameDamageFont Create(Transform parent)
	{
		GameObject target = new GameObject("DamageFontFactory", typeof(UI_IngameDamageFont));
		target.transform.parent = parent;
		UI_IngameDamageFont factory = target.GetComponent<UI_IngameDamageFont>();
		if (factory != null)
		{
			factory.Init();
		}
		return factory;
	}

	public void SetEnableAggretation(bool enable)
	{
		m_DoAggregate = enable;
	}

	public void SetEnableCriticalAggregation(bool enable)
	{
		m_doCriticalAggregate = enable;
	}

	public void SetEnableDigitAggregation(bool enable)
	{
		m_doDigitAggregate = enable;
	}

	/// <summary>
	/// Runs once; if GlobalDataManager is not valid or has no config, all three aggregation flags
	/// stay false and damage text is drawn without aggregation.
	/// </summary>
	private void Init()
	{
		if (!Initialized)
		{
			CreateAggregator();
			CreateInitialOffsetVector(OffsetCount, OffsetUnitVector);
			if (Singleton<GlobalDataManager>.IsValid() && Singleton<GlobalDataManager>.I.m_Config != null)
			{
				SetEnableAggretation(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage);
				SetEnableCriticalAggregation(Singleton<GlobalDataManager>.I.m_Config.doAggregateCriticalDamage);
				SetEnableDigitAggregation(Singleton<GlobalDataManager>.I.m_Config.doAggregateDamageDigit);
			}
			Initialized = true;
		}
	}

	private void CreateAggregator()
	{
		if (m_Aggregator == null)
		{
			m_Aggregator = DamageDataAggregator.Create();
		}
	}

	private void CreateInitialOffsetVector(int count, Vector3 plus_vec)
	{
		Vector3 vector = OffsetBaseVector;
		OffsetVectors = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			ref Vector3 reference = ref OffsetVectors[i];
			reference = vector + plus_vec * i;
		}
		OffsetVectorCount = count;
	}

	/// <summary>
	/// DOT-like and to-user colour types always sit at the base offset; every other type takes a
	/// stacked slot chosen from the play count.
	/// </summary>
	private Vector3 GetPivotPos(DamageFontBase.ColorType color_type, int played_cout)
	{
		switch (color_type)
		{
		case DamageFontBase.ColorType.ToUser:
		case DamageFontBase.ColorType.Bee_Infest:
		case DamageFontBase.ColorType.Poison:
		case DamageFontBase.ColorType.Burning:
		case DamageFontBase.ColorType.Judgment:
			return OffsetBaseVector;
		default:
			return GetOffsetVector(played_cout);
		}
	}

	/// <summary>
	/// Wraps the index over the table, e.g. index 7 with 5 entries gives entry 2, (0,-52,0.1);
	/// before Init it falls back to the base offset.
	/// </summary>
	private Vector3 GetOffsetVector(int index)
	{
		if (!Initialized || OffsetVectors == null)
		{
			return OffsetBaseVector;
		}
		int offsetIndex = index % OffsetVectorCount;
		return OffsetVectors[offsetIndex];
	}

	public void DrawDamageText(int damage_value, DamageFontBase.ColorType font_color_type, int element_value, Refer.ElementType element_type, Vector3 base_position, Vector3 attacker_position, DamageData.Efficacy damage_efficacy, DamageData.VictimInfo victim_info, int attackerTeamId)
	{
		DrawDamageText_Impl(damage_value, font_color_type, element_value, element_type, base_position, attacker_position, damage_efficacy, victim_info, attackerTeamId);
	}

	/// <summary>
	/// Both paths share the same main-number fields; they differ in offset (zero versus
	/// OffsetBaseVector) and in whether text is created now or queued with the aggregator.
	/// </summary>
	private void DrawDamageText_Impl(int damage_value, DamageFontBase.ColorType font_color_type, int element_value, Refer.ElementType element_type, Vector3 base_position, Vector3 attacker_position, DamageData.Efficacy damage_efficacy, DamageData.VictimInfo victim_info, int attackerTeamId)
	{
		if (!m_DoAggregate)
		{
			DamageFontParam damageFontParam = new DamageFontParam();
			damageFontParam.damage_value = damage_value;
			damageFontParam.fontStartPosition = base_position;
			damageFontParam.attacker_pos = attacker_position;
			damageFontParam.offset2D = Vector3.zero;
			damageFontParam.damageEfficacy = damage_efficacy;
			damageFontParam.fontColorType = font_color_type;
			damageFontParam.victimId = victim_info.victimID;
			damageFontParam.isDigitAggregate = m_doDigitAggregate;
			DamageFont damageFont = DamageDataAggregator.CreateDamageText(damageFontParam);
			// The element text is shifted right by half the main text's width, so it needs the
			// DamageFont returned above and must be built after it.
			if (element_value > 0)
			{
				Vector3 offset2D = new Vector3(damageFont.GetWidth() * 0.5f, 0f, 0f);
				DamageFontParam damageFontParam2 = new DamageFontParam();
				damageFontParam2.isPlus = true;
				damageFontParam2.damage_value = element_value;
				damageFontParam2.fontStartPosition = base_position;
				damageFontParam2.attacker_pos = attacker_position;
				damageFontParam2.offset2D = offset2D;
				damageFontParam2.damageEfficacy = DamageData.Efficacy.Normal;
				damageFontParam2.fontColorType = ParseElementToColor(element_type, font_color_type);
				damageFontParam2.victimId = victim_info.victimID;
				damageFontParam2.isDigitAggregate = m_doDigitAggregate;
				DamageDataAggregator.CreateDamageText(damageFontParam2);
			}
		}
		else
		{
			// Aggregation is on but there is no aggregator instance, so nothing is drawn at all.
			if (!(m_Aggregator != null))
			{
				return;
			}
			DamageFontParam damageFontParam3 = new DamageFontParam();
			damageFontParam3.damage_value = damage_value;
			damageFontParam3.fontStartPosition = base_position;
			damageFontParam3.attacker_pos = attacker_position;
			damageFontParam3.offset2D = OffsetBaseVector;
			damageFontParam3.damageEfficacy = damage_efficacy;
			damageFontParam3.fontColorType = font_color_type;
			damageFontParam3.victimId = victim_info.victimID;
			damageFontParam3.isDigitAggregate = m_doDigitAggregate;
			damageFontParam3.isCriticalAggregate = m_doCriticalAggregate;
			damageFontParam3.attackerTeamId = attackerTeamId;
			DamageFontParam damageFontParam4 = damageFontParam3;
			// Special colour types skip the aggregator and are drawn at once; any element value is
			// not shown in this branch.
			if (DamageFontBase.IsSpecialColorType(font_color_type))
			{
				DamageDataAggregator.CreateDamageText(damageFontParam4);
			}
			else if (element_value > 0)
			{
				DamageFontParam damageFontParam5 = new DamageFontParam();
				damageFontParam5.isPlus = true;
				damageFontParam5.damage_value = element_value;
				damageFontParam5.fontStartPosition = base_position;
				damageFontParam5.attacker_pos = attacker_position;
				damageFontParam5.offset2D = OffsetBaseVector;
				damageFontParam5.damageEfficacy = DamageData.Efficacy.Normal;
				damageFontParam5.fontColorType = ParseElementToColor(element_type, font_color_type);
				damageFontParam5.victimId = victim_info.victimID;
				damageFontParam5.isDigitAggregate = m_doDigitAggregate;
				damageFontParam5.attackerTeamId = attackerTeamId;
				DamageFontParam damageFontParam6 = damageFontParam5;
				m_Aggregator.AddDamage(damageFontParam4, damageFontParam6);
			}
			else
			{
				// Plain hits without elemental damage are queued with a null companion.
				m_Aggregator.AddDamage(damageFontParam4, null);
			}
		}
	}

	/// <summary>
	/// Lifts the text by height along world up before drawing.
	/// </summary>
	public void DrawCriticalText(Vector3 base_position, float height)
	{
		DamageDataAggregator.DrawCritical(base_position + Vector3.up * height);
	}

	public void DrawWeakResistText(Vector3 base_position, float height, DamageData.WeakResistType weak_resist, Refer.WeaponAttribute weapon_attribute)
	{
		DamageDataAggregator.DrawWeakResistFont(base_position + Vector3.up * height, weak_resist, weapon_attribute);
	}

	/// <summary>
	/// Maps the five shown elements to their matching colour; any other element keeps the given
	/// default (ToEnemy unless overridden).
	/// </summary>
	public static DamageFontBase.ColorType ParseElementToColor(Refer.ElementType element_type, DamageFontBase.ColorType default_color_type = DamageFontBase.ColorType.ToEnemy)
	{
		DamageFontBase.ColorType result = default_color_type;
		switch (element_type)
		{
		case Refer.ElementType.Fire:
			result = DamageFontBase.ColorType.Fire;
			break;
		case Refer.ElementType.Water:
			result = DamageFontBase.ColorType.Water;
			break;
		case Refer.ElementType.Thunder:
			result = DamageFontBase.ColorType.Thunder;
			break;
		case Refer.ElementType.Dark:
			result = DamageFontBase.ColorType.Dark;
			break;
		case Refer.ElementType.Light:
			result = DamageFontBase.ColorType.Light;
			break;
		}
		return result;
	}
}
