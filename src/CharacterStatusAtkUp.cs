public class CharacterStatusAtkUp : ComparableStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, 292);
		statusId = 21;
	}

	public override float GetRate()
	{
		return GetRawNum(hit) * 0.01f;
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override bool Compare(AttackTable.HitData hit_1, AttackTable.HitData hit_2)
	{
		// Equal values count as stronger, so an equal new hit may replace the current one.
		return GetRawNum(hit_1) >= GetRawNum(hit_2);
	}

	protected override bool Equals(AttackTable.HitData hit_1, AttackTable.HitData hit_2)
	{
		return GetRawNum(hit_1) == GetRawNum(hit_2);
	}

	private float GetRawNum(AttackTable.HitData inHitData)
	{
		float num = inHitData.Num0;
		if (inHitData.statVal1 > 0)
		{
			Player player = owner as Player;
			if (player != null)
			{
				// statVal1 packs four two-digit fields, for example 3051208 gives element 3, event
				// type 5, tribes 12 and 8; any match adds statVal2.
				int num2 = inHitData.statVal1 / 1000000;
				int num3 = inHitData.statVal1 / 10000 % 100;
				int num4 = inHitData.statVal1 / 100 % 100;
				int num5 = inHitData.statVal1 % 100;
				if ((num5 > 0 && player.unit.Card.IsTribe(num5)) || (num4 > 0 && player.unit.Card.IsTribe(num4)) || (num3 > 0 && player.unit.Card.IsEventType(num3)) || (num2 > 0 && player.unit.Card.IsElementType(num2)))
				{
					num += (float)inHitData.statVal2;
				}
			}
		}
		return num;
	}
}
