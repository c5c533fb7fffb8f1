using System.Collections.Generic;

/// <summary>
/// The attacks of the current quest, by attack id. Each attack names the action that plays it and
/// lists its hits in order; a hit says what it does on contact (damage rate, element, status
/// effect and its numbers, knockback, faint ...).
/// </summary>
public class AttackTable
{
	public class HitData
	{
		public int attackId;
		public int orderId;
		public int knockBack;
		public int knockBackSpeed;
		public int faint;
		public int stat;
		public int statGain;
		public int statVal1;
		public int statVal2;
		/// <summary>Damage rate in percent of the attack value, or the value the effect reads.</summary>
		public int value;
		public int rate;
		public int hitEffect;
		public int num0;
		public int num1;
		public int num2 = -1;
		public int target;
		public int effect;
		public int type;
		public int elem;
		public int elemAtk;
		public int attribute;
		public bool isLongRange;
		public bool isSingleHit;

		public float Num0 { get { return num0; } }
		public float Num1 { get { return num1; } }
		public float Num2 { get { return num2; } }

		public HitData()
		{
		}

		public HitData(HitData src)
		{
			attackId = src.attackId;
			orderId = src.orderId;
			knockBack = src.knockBack;
			knockBackSpeed = src.knockBackSpeed;
			faint = src.faint;
			stat = src.stat;
			statGain = src.statGain;
			statVal1 = src.statVal1;
			statVal2 = src.statVal2;
			value = src.value;
			rate = src.rate;
			hitEffect = src.hitEffect;
			num0 = src.num0;
			num1 = src.num1;
			num2 = src.num2;
			target = src.target;
			effect = src.effect;
			type = src.type;
			elem = src.elem;
			elemAtk = src.elemAtk;
			attribute = src.attribute;
			isLongRange = src.isLongRange;
			isSingleHit = src.isSingleHit;
		}

		public HitData(QuestGenerateModel.Attack.HitInfo hit)
		{
			orderId = hit.orderId;
			knockBack = hit.knockBack;
			knockBackSpeed = hit.knockBackSpeed;
			faint = hit.faint;
			stat = hit.stat;
			statGain = hit.statGain;
			statVal1 = hit.statVal1;
			statVal2 = hit.statVal2;
			value = hit.val;
			rate = hit.rate;
			hitEffect = hit.hitEffect;
			num0 = hit.num0;
			num1 = hit.num1;
			num2 = hit.num2;
			target = hit.target;
			effect = hit.effect;
			type = hit.type;
			elem = hit.elem;
			elemAtk = hit.elemAtk;
			attribute = hit.attribute;
			isLongRange = hit.isLongRange != 0;
			isSingleHit = hit.isSingleHit != 0;
		}
	}

	public class Data
	{
		public int attackId;
		public string name = string.Empty;
		public string actionId = string.Empty;
		public List<HitData> hitDatas = new List<HitData>();

		public Data()
		{
		}

		/// <summary>A copy whose hits are copies too, so later changes to the source do not reach it.</summary>
		public Data(Data src)
		{
			attackId = src.attackId;
			name = src.name;
			actionId = src.actionId;
			for (int i = 0; i < src.hitDatas.Count; i++)
			{
				hitDatas.Add(new HitData(src.hitDatas[i]));
			}
		}

		public Data(QuestGenerateModel.Attack attack)
		{
			attackId = attack.atkId;
			name = attack.name;
			actionId = attack.actId;
			for (int i = 0; i < attack.hits.Count; i++)
			{
				HitData hit = new HitData(attack.hits[i]);
				hit.attackId = attack.atkId;
				// Hits without an order number take their place in the list.
				if (hit.orderId == 0)
				{
					hit.orderId = i;
				}
				hitDatas.Add(hit);
			}
		}
	}

	public static Dictionary<int, Data> Datas = new Dictionary<int, Data>();

	/// <summary>The common attacks every quest knows (the players' normal attacks ...), as quest attacks.</summary>
	public const string DATA_PATH = "Data/attack";

	/// <summary>
	/// Builds the table: the common attacks of the data file first, then the attacks of the
	/// generated quest, which replace common ones of the same id.
	/// </summary>
	public static void Setup(QuestGenerateModel.Param quest)
	{
		Datas.Clear();
		foreach (QuestGenerateModel.Attack attack in LoadBase())
		{
			Datas[attack.atkId] = new Data(attack);
		}
		if (quest == null || quest.attacks == null)
		{
			return;
		}
		for (int i = 0; i < quest.attacks.Count; i++)
		{
			QuestGenerateModel.Attack attack = quest.attacks[i];
			Datas[attack.atkId] = new Data(attack);
		}
	}

	/// <summary>The attacks of the data file; empty when there is none.</summary>
	public static List<QuestGenerateModel.Attack> LoadBase()
	{
		UnityEngine.TextAsset text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(DATA_PATH);
		List<QuestGenerateModel.Attack> list = null;
		if (text != null && !string.IsNullOrEmpty(text.text))
		{
			list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QuestGenerateModel.Attack>>(text.text);
		}
		return list ?? new List<QuestGenerateModel.Attack>();
	}

	/// <summary>The attack of that id; null when neither the quest nor the data file has it.</summary>
	public static Data Get(int attackId)
	{
		Data data;
		return Datas.TryGetValue(attackId, out data) ? data : null;
	}

	/// <summary>Collects the touch images of every attack action of the quest.</summary>
	public static void GetImagePathList(QuestGenerateModel.Param quest, List<string> imagePathList)
	{
		for (int i = 0; i < quest.attacks.Count; i++)
		{
			quest.attacks[i].GetImagePathList(imagePathList);
		}
	}
}
