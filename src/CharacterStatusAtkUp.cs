/// <summary>
/// Comparable status whose rate is GetRawNum read as a percent; Compare and Equals rank hits by the
/// same raw number. For a player with a positive statVal1, statVal2 is added to Num0 when the card
/// matches any packed decimal field. Those fields are element in the millions, event type in the
/// next two digits, then first and second tribe as two digits each. Example: 2030405 gives element
/// 2, event 3, tribes 4 and 5.
/// </summary>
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
		return GetRawNum(hit_1) >= GetRawNum(hit_2);
	}

	protected override bool Equals(AttackTable.HitData hit_1, AttackTable.HitData hit_2)
	{
		return GetRawNum(hit_1) == GetRawNum(hit_2);
	}

	private float GetRawNum(AttackTable.HitData inHitData)
	{
		float rawNum = inHitData.Num0;
		if (inHitData.statVal1 > 0)
		{
			Player player = owner as Player;
			if (player != null)
			{
				int elementType = inHitData.statVal1 / 1000000;
				int eventType = inHitData.statVal1 / 10000 % 100;
				int firstTribe = inHitData.statVal1 / 100 % 100;
				int secondTribe = inHitData.statVal1 % 100;
				if ((secondTribe > 0 && player.unit.Card.IsTribe(secondTribe)) || (firstTribe > 0 && player.unit.Card.IsTribe(firstTribe)) || (eventType > 0 && player.unit.Card.IsEventType(eventType)) || (elementType > 0 && player.unit.Card.IsElementType(elementType)))
				{
					rawNum += (float)inHitData.statVal2;
				}
			}
		}
		return rawNum;
	}
}
