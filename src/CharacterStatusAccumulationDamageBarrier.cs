/*
 * Barrier that adds up incoming damage and ends once the total reaches DamageLimit, which is taken
 * from hit.num0. As damage grows, it tints the _InnerColor of effect particle materials named with
 * "barrier_HP", shifting from green through yellow to red. The material list is built after Setup
 * spawns the effect, and rebuilt in OnEnable because the effect is recreated there.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterStatusAccumulationDamageBarrier : CharacterStatusDamageBarrierBase
{
	private static readonly string ChangeColorMaterialName = "barrier_HP";

	private static readonly string ShaderPropetyName = "_InnerColor";

	private static readonly Color GreenColor = new Color32((byte)0, byte.MaxValue, (byte)50, byte.MaxValue);

	private static readonly Color YellowColor = new Color32(byte.MaxValue, (byte)200, (byte)0, byte.MaxValue);

	private static readonly Color RedColor = new Color32(byte.MaxValue, (byte)0, (byte)0, byte.MaxValue);

	protected static readonly float GreenRate = 0.7f;

	protected static readonly float YellowRate = 0.35f;

	private List<Material> m_materials = new List<Material>();

	public int DamageLimit { get; protected set; }

	public int Damage { get; protected set; }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		// Default effect id unless num2 is positive.
		int barrierEffectId = 1493;
		if (0 < hit.num2)
		{
			barrierEffectId = hit.num2;
		}
		Setup(owner, hit, barrierEffectId);
		base.EffectID = Refer.Status.AccumulationDamageBarrier;
		DamageLimit = hit.num0;
		Damage = 0;
		CreateMaterialList();
		// With no matching materials, coloring is skipped.
		if (m_materials.Count > 0)
		{
			ChangeMaterialColor();
		}
	}

	protected void CreateMaterialList()
	{
		// With no effect, for example when set up while inactive, the list stays empty.
		if (!(effect == null))
		{
			for (int i = 0; i < effect.particles.Length; i++)
			{
				ParticleSystem particleSystem = effect.particles[i];
				for (int j = 0; j < particleSystem.renderer.materials.Length; j++)
				{
					Material item = particleSystem.renderer.materials[j];
					// Matched by substring, because renderer.materials returns instances whose
					// names carry an extra suffix.
					if (item.name.IndexOf(ChangeColorMaterialName) >= 0)
					{
						m_materials.Add(item);
					}
				}
			}
		}
	}

	protected void ChangeMaterialColor()
	{
		// Example with a limit of 1000 and 200 damage: rate 0.8 is at least 0.7, so the span is
		// 300 and t is 0.667 from green to yellow. With 500 damage: 200 past 300 over a span of
		// 455 gives t of about 0.44 from yellow to red. Color.Lerp clamps t to 0..1.
		float rate = 1f - (float)Damage / (float)DamageLimit;
		Color barrierColor;
		if (rate >= GreenRate)
		{
			float greenToYellowSpan = (float)DamageLimit * (1f - GreenRate);
			rate = (float)Damage / greenToYellowSpan;
			barrierColor = Color.Lerp(GreenColor, YellowColor, rate);
		}
		else
		{
			float damagePastYellow = (float)Damage - (float)DamageLimit * (1f - GreenRate);
			float yellowToRedSpan = (float)DamageLimit * GreenRate * (1f - YellowRate);
			rate = damagePastYellow / yellowToRedSpan;
			barrierColor = Color.Lerp(YellowColor, RedColor, rate);
		}
		for (int i = 0; i < m_materials.Count; i++)
		{
			m_materials[i].SetColor(ShaderPropetyName, barrierColor);
		}
	}

	public override int OnDamage(DamageData damage)
	{
		if (damage != null)
		{
			// Fire and element damage are both counted. A null damage changes nothing and returns
			// 2; the value 1 is returned only when the barrier breaks.
			Damage += damage.DamageValue + damage.ElementDamageValue;
			ChangeMaterialColor();
			if (Damage >= DamageLimit)
			{
				End();
				return 1;
			}
		}
		return 2;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		m_materials.Clear();
		CreateMaterialList();
		ChangeMaterialColor();
	}
}
