/*
 * Holds a static table of action-skill definitions keyed by skill id. It is filled either by
 * parsing a CSV text resource (Load) or from a quest model's skill list (Setup); both clear Datas
 * first, so the last call decides the contents. Setup also unpacks the integer condition fields
 * cVal1–cVal3, selected by conditionType, into charge, recast, baton-touch, counter, HP/SP change
 * and auto-support settings. ScanManualSkillCameraKey needs Datas and AttackTable filled first,
 * and loads each skill's actions to record camera animation names. Touchable and Setup both read
 * the global player's isTouchableFlag.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ActionSkillTable
{
	public enum ChangeSkillCondition
	{
		None = 0,
		HpRateUpper,
		HpRateLower,
		SpRateUpper,
		SpRateLower,
		MAX,
	}

	public enum ChangeSkillType
	{
		None = 0,
		Charge,
	}

	/// <summary>
	/// One skill's definition; any field that neither Load nor Setup assigns keeps its default or
	/// initializer value.
	/// </summary>
	public class Data
	{
		public int skillId;
		public int type;
		public int subType;
		public string skillName;
		public int sp;
		public int spType;
		public float range;
		public bool isCancelable;
		public float recast;
		public bool isCertainlyHit;

		public bool isSuperArmor;
		public bool isInvincible;
		public Refer.ActionSkillCategory category;

		/// <summary>
		/// Touchable reads ta when the player's isTouchableFlag is set and tal otherwise, and Setup
		/// copies ta only under that same flag.
		/// </summary>
		public int ta;
		public int tal;

		public List<int> attackIds = new List<int>();

		public ChangeSkillType changeSkillType;
		public ChangeSkillCondition changeSkillCondition;
		public int changeSkillId;
		public float changeSkillChargeTime;
		public float changeSkillRate;
		public int changeSkillEffect;
		public float changeSkillEnableRemainTime;
		public bool changeSkill_OrbChanged;

		public float skillRecastTime;
		public bool isRecastAtStart;
		public bool useCoolTime;

		public int batonTouchConditionType;
		public int batonTouchTarget;
		public float batonTouchEnableWaitTime;
		public int batonTouchConditionValue;

		public int counterSkillCondition;
		public int counterSkillParametor;
		public int counterSkillId;
		public int startUpSkillId;

		public bool IsInvalidOnTouch;

		/// <summary>
		/// -1 means unset; only Setup's condition types 100 and 101 assign these two.
		/// </summary>
		public int chargeOrchestraTypeKr = -1;
		public int chargeOrchestraValKr = -1;

		/// <summary>
		/// Setup always overwrites this with maxDamageRate; only entries built by Load keep -1.
		/// </summary>
		public int limitDamageUpRate = -1;

		#region カメラカットイン
		public string cameraMotionName = string.Empty;
		/// <summary>
		/// アクションに含まれるカメラアニメーション名が入る
		/// </summary>
		private List<string> manualSkillCameraKeys;
		/// <summary>
		/// タップアクションごとのカメラアニメーション名が入る
		/// </summary>
		public Dictionary<int, List<string>> ManualTapSkillCameraKeys;
		#endregion //カメラカットイン

		#region キャラ彼女
		public bool IsCharismaSkill;

		/// <summary>
		/// キャラ彼女召喚スキルの演出時間
		/// </summary>
		public float summonPlayerTime;
		#endregion //キャラ彼女

		#region タップ
		/// <summary>
		/// Example: with the flag set, ta == 1 gives true whatever tal is; with it cleared, tal ==
		/// 3 gives true whatever ta is.
		/// </summary>
		public bool Touchable
		{
			get
			{
				var gdm = Singleton<GlobalDataManager>.I;
				if (gdm.m_Player.info.isTouchableFlag)
				{
					return ta == 1;
				}
				else
				{
					return tal > 0;
				}
			}
		}

		public int TouchActionLength
		{
			get { return tal; }
			set { tal = value; }
		}
		#endregion //タップ

		public bool IsActionSkill()
		{
			return ActionSkillTable.IsActionSkill(skillId);
		}

		public bool IsNormalAttack()
		{
			return InGameUtility.IsNormalAttack(skillId);
		}

		public bool IsBatonTouchSkill()
		{
			return InGameUtility.IsBatonTouchSkill(skillId);
		}

		public bool IsChangeSkill()
		{
			// Also true when ChangeSkill set a condition but zero charge time left changeSkillType
			// at None.
			return (changeSkillType != ChangeSkillType.None)
				|| IsChangeSkillByStatusType();
		}

		public bool IsChangeSkillCharge()
		{
			return (changeSkillType == ChangeSkillType.Charge);
		}

		public bool IsChangeSkillByStatusType()
		{
			return (changeSkillCondition != ChangeSkillCondition.None);
		}

		public bool IsForceCameraMotion
		{
			get {return !string.IsNullOrEmpty(cameraMotionName);}
		}

		public bool HasManualSkillCameraKey
		{
			// ScanManualSkillCameraKey stores null when an action has no camera names, so false
			// also covers that case.
			get {return (ManualSkillCameraKeys != null);}
		}

		public List<string> ManualSkillCameraKeys
		{
			get {return manualSkillCameraKeys;}
			set {manualSkillCameraKeys = value;}
		}

		/// <summary>
		/// タップアクションのカメラアニメーション名が設定されているか
		/// </summary>
		public bool HasManualTapSkillCameraKey
		{
			get {return (ManualTapSkillCameraKeys != null);}
		}

		/// <summary>
		/// Weighted random choice of a quick-time-event id.
		/// </summary>
		public class QuickTimeEvent
		{
			private List<QuestGenerateModel.ActionSkill.QuickTimeEvent> events;

			public QuickTimeEvent()
			{
			}

			public List<QuestGenerateModel.ActionSkill.QuickTimeEvent> Events
			{
				get {return events;}
				private set {events = value;}
			}

			public bool IsValid
			{
				get {return (Events != null) && (0 < Events.Count);}
			}

			public int MaxWeight
			{
				get;
				private set;
			}

			/// <summary>
			/// qtes must not be null. Each entry is copied with its copy constructor and its weight
			/// added to MaxWeight, so weights 2 and 3 give MaxWeight 5; calling again replaces the
			/// earlier list.
			/// </summary>
			public void Setup(List<QuestGenerateModel.ActionSkill.QuickTimeEvent> qtes)
			{
				Events = new List<QuestGenerateModel.ActionSkill.QuickTimeEvent>();
				MaxWeight = 0;
				for (int i = 0; i < qtes.Count; ++i)
				{
					QuestGenerateModel.ActionSkill.QuickTimeEvent qte = qtes[i];
					Events.Add(new QuestGenerateModel.ActionSkill.QuickTimeEvent(qte));
					MaxWeight += qte.weight;
				}
			}

			/// <summary>
			/// Random.Range with int bounds excludes MaxWeight, and weights are subtracted until
			/// val goes negative. With weights 2 (A) and 3 (B), val 0–1 picks A and 2–4 picks B. No
			/// events, or all weights 0, returns 0.
			/// </summary>
			public int GetId()
			{
				int id = 0;
				if (IsValid)
				{
					int val = UnityEngine.Random.Range(0, MaxWeight);
					for (int i = 0; i < Events.Count; ++i)
					{
						QuestGenerateModel.ActionSkill.QuickTimeEvent qte = Events[i];
						val -= qte.weight;
						if (val < 0)
						{
							id = qte.id;
							break;
						}
					}
				}

				return id;
			}

		} // class QuickTimeEvent

		/// <summary>
		/// Only Setup fills this; entries from Load keep an empty event list, so GetId returns 0.
		/// </summary>
		public QuickTimeEvent qte = new QuickTimeEvent();

		public bool allUnitFlag;

		/// <summary>
		/// Created only by Setup for condition type 14. Its two lists stay null until
		/// SetupAutoSupportSkillCondition runs.
		/// </summary>
		[System.Serializable]
		public class AutoSupportInfo
		{
			/// <summary>
			/// 条件タイプ
			/// </summary>
			public ConditionType conditionType;
			/// <summary>
			/// 対象キャラクターの指定
			/// </summary>
			public int target;
			/// <summary>
			/// 条件の参照値
			/// </summary>
			public List<int> conditionValueList;
			/// <summary>
			/// 複写可能なバフリスト
			/// </summary>
			public List<Refer.Status> copiableBuffList;
			public enum ConditionType
			{
				/// <summary>
				/// 無し
				/// </summary>
				None = 0,
				SameBuffCount = 1,
				/// <summary>
				/// バフコピー
				/// </summary>
				BuffCopy = 2,
			}

			/// <summary>
			/// Both helpers read only the first attack id. For BuffCopy, every status in
			/// Character.BASIC_ENHANCE_STATUSES is appended after the hit-derived entries. None or
			/// another value leaves both lists untouched.
			/// </summary>
			public void SetupAutoSupportSkillCondition(List<int> attackIdList)
			{
				switch (conditionType)
				{
					case ConditionType.SameBuffCount:
						SetupAutoSupportBuffConditionValue(attackIdList);
						break;
					case ConditionType.BuffCopy:
						SetupAutoSupportBuffCopy(attackIdList);
						//バフコピーが可能な全バフ
						copiableBuffList.AddRange(Character.BASIC_ENHANCE_STATUSES);
						break;
				}
			}

			/// <summary>
			/// attackIdList must hold at least one id present in AttackTable.Datas. An effect is
			/// recorded once per qualifying hit, so repeated effects appear repeatedly.
			/// </summary>
			public void SetupAutoSupportBuffConditionValue(List<int> attackIdList)
			{
				conditionValueList = new List<int>();
				//攻撃パターン
				var hitDatas = AttackTable.Datas[attackIdList[0]].hitDatas;
				for (int i = 0; i < hitDatas.Count; ++i)
				{
					//バフを作る攻撃Hit情報
					var hitData = hitDatas[i];
					// Hits not aimed at one of these friendly or all-unit targets skip to the next
					// hit, because continue acts on the enclosing for loop.
					switch ((Refer.AttackTarget)(hitData.target))
					{
						case Refer.AttackTarget.All:
						case Refer.AttackTarget.Friend:
						case Refer.AttackTarget.FriendWithoutMyself:
						case Refer.AttackTarget.AllWithoutMyself:
						case Refer.AttackTarget.FriendAndReservesWithoutMyself:
							break;
						//これらは条件に含めない
						default:
							continue;
					}
					switch ((Refer.Status)hitData.effect)
					{
						case Refer.Status.Heal:
						case Refer.Status.HealOverFlow:
						case Refer.Status.SpHeal:
						case Refer.Status.StatusRecovery:
						case Refer.Status.MultiStatusAffect:
							//HP/SP回復は現状では条件に含まない（後で仕様が変わる可能性あり）
							continue;
					}
					conditionValueList.Add(hitData.effect);
				}
			}

			/// <summary>
			/// Finds the first hit whose effect code is 262 and takes its num0–num2 values in the
			/// open range 0 to 279 as statuses. Out-of-range values are dropped, so the list holds
			/// zero to three entries.
			/// </summary>
			public void SetupAutoSupportBuffCopy(List<int> attackIdList)
			{
				copiableBuffList = new List<Refer.Status>();
				//攻撃パターン
				var hitDatas = AttackTable.Datas[attackIdList[0]].hitDatas;
				AttackTable.HitData hitData = null;
				foreach (var h in hitDatas)
				{
					if (h.effect == 262)
					{
						hitData = h;
						break;
					}
				}
				// The list is left empty rather than null, so a BuffCopy caller still appends the
				// basic statuses.
				if (hitData == null)
				{
					//このスキルではバフコピーが使われていない(ここに来ることはないはず)
					return;
				}

				//バフ設定が有効ならリストに含める（これが使える状態で使用しているかどうかについてはここでは判定しない）
				if (0 < hitData.num0 && hitData.num0 < 279)
				{
					copiableBuffList.Add((Refer.Status)(hitData.num0));
				}
				if (0 < hitData.num1 && hitData.num1 < 279)
				{
					copiableBuffList.Add((Refer.Status)(hitData.num1));
				}
				if (0 < hitData.num2 && hitData.num2 < 279)
				{
					copiableBuffList.Add((Refer.Status)(hitData.num2));
				}

			}


		} //AutoSupportInfo
		public AutoSupportInfo autoSupportInfo;


	} // class Data

	/// <summary>
	/// Keyed by skillId; both loaders keep the first entry for a repeated id.
	/// </summary>
	public static Dictionary<int, ActionSkillTable.Data> Datas = new Dictionary<int, ActionSkillTable.Data>();
	public static bool IsActionSkill(int skillId)
	{
		return InGameUtility.IsActionSkill(skillId);
	}

	/// <summary>
	/// Returns false only when the resource is missing, after Datas has already been cleared. Rows
	/// that fail to parse are dropped, and it still returns true.
	/// </summary>
	public static bool Load(string path)
	{
		Datas.Clear();
		List<string> keys = new List<string>();

		TextAsset csv = Resources.Load(path) as TextAsset;
		if (csv == null)
		{
			return false;
		}

		using (System.IO.StringReader reader = new System.IO.StringReader(csv.text))
		{
			string line = reader.ReadLine();	// 先頭行は多言語設定用なので捨てる
			line = reader.ReadLine();			// 先頭行は列の説明行なので捨てる
			line = reader.ReadLine();			// csvのパーサ用の行なので捨てる。

			// The third header line supplies the column keys that each row's cells are matched to
			// by position.
			string[] arr = line.Split(',');
			for (int i = 0; i < arr.Length; ++i)
			{
				keys.Add(arr[i]);
			}

			while ((line = reader.ReadLine()) != null)
			{
				// Removes every space, including spaces inside names.
				line = line.Replace(" ", string.Empty);

				// 解析
				string[] parms = line.Split(',');
				Data data = new Data();
				// Sentinel: a row with no parsable skillId cell is dropped at the check below.
				data.skillId = -1;

				// A row whose first cell contains '#' is treated as a comment row.
				if (parms[0].Contains("#"))
				{
					continue;
				}

				for (int i = 0; i < parms.Length; i++)
				{
					try
					{
						// A row with more cells than keys throws ArgumentOutOfRangeException,
						// which is caught, so extra cells are ignored. Number cells that fail to
						// parse leave the field at 0.
						switch (keys[i])
						{
							// A non-numeric id sets the sentinel, and setting i to parms.Length
							// ends the cell loop, so the rest of the row is not read.
							case "skillId": { if (!int.TryParse(parms[i], out data.skillId))
											  {
												  // 先頭が数値以外は即時終端とする。
												  data.skillId = -1; i = parms.Length;
											  }
							} break;
							case "type": int.TryParse(parms[i], out data.type); break;
							case "subType": int.TryParse(parms[i], out data.subType); break;
							case "name": data.skillName = parms[i]; break;
							case "sp": int.TryParse(parms[i], out data.sp); break;
							case "spType": int.TryParse(parms[i], out data.spType); break;
							case "range": { if (!float.TryParse(parms[i], out data.range))
											{
											} } break;
							// An unparsable cell skips to the next cell, leaving the flag false;
							// only the value 1 sets it true.
							case "cancel":
								{
									int tmp = 0;
									if (!int.TryParse(parms[i], out tmp))
									{
										continue;
									}
									data.isCancelable = (tmp == 1);
								}
								break;

							case "recast": { float.TryParse(parms[i], out data.recast); } break;
							case "hitFlg":
								{
									int tmp = 0;
									if (!int.TryParse(parms[i], out tmp))
									{
										continue;
									}
									data.isCertainlyHit = (tmp == 1);
								}
								break;
							// Ids are appended in column order; empty or non-numeric cells are
							// skipped. A cell that parses to 0 is still added, unlike in Setup.
							case "atkId1":
							case "atkId2":
							case "atkId3":
							case "atkId4":
							case "atkId5":
								{
									int attackId = 0;
									if (int.TryParse(parms[i], out attackId))
									{
										data.attackIds.Add(attackId);
									}
								}
								break;
						}
					}
					catch (System.ArgumentOutOfRangeException)
					{
						// 上手く行かなかった時は何も出来ねぇ！！！
						continue;
					}
				}

				if (data.skillId == -1)
				{
					// ついでにIDが異様な場合も登録しない
					continue;
				}

				// Dictionary.Add throws on a repeated key, so the first row with a given skillId
				// is kept.
				try
				{
					Datas.Add(data.skillId, data);
				}
				catch (System.ArgumentException)
				{
					// 読み込んだデータがかぶっていた時
					continue;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// quest.actionSkills must be non-null. Each entry becomes a new Data; Datas is cleared first
	/// and a repeated skillId keeps its first entry.
	/// </summary>
	public static void Setup(QuestGenerateModel.Param quest)
	{
		Datas.Clear();
		for (int i = 0; i < quest.actionSkills.Count; ++i)
		{
			QuestGenerateModel.ActionSkill actionSkill = quest.actionSkills[i];

			Data data = new Data();
			data.skillId	= actionSkill.skillId;
			data.type		= actionSkill.type;
			data.subType	= actionSkill.sType;
			data.skillName	= actionSkill.name;
			data.sp			= actionSkill.sp;
			data.spType		= actionSkill.spType;
			data.range		= actionSkill.range;
			data.isCancelable = (actionSkill.cancel == 0) ? false : true;
			data.recast		  = actionSkill.recast;
			data.isCertainlyHit = (actionSkill.hitFlg == 0) ? false : true;

			// Zero means no attack, so only non-zero ids are listed.
			if (actionSkill.atkId1 != 0)
			{
				data.attackIds.Add(actionSkill.atkId1);
			}
			if (actionSkill.atkId2 != 0)
			{
				data.attackIds.Add(actionSkill.atkId2);
			}
			if (actionSkill.atkId3 != 0)
			{
				data.attackIds.Add(actionSkill.atkId3);
			}
			if (actionSkill.atkId4 != 0)
			{
				data.attackIds.Add(actionSkill.atkId4);
			}
			if (actionSkill.atkId5 != 0)
			{
				data.attackIds.Add(actionSkill.atkId5);
			}

			var gdm = Singleton<GlobalDataManager>.I;
			// Without the flag, ta stays 0, which Touchable ignores in that mode anyway.
			if (gdm.m_Player.info.isTouchableFlag)
			{
				data.ta = actionSkill.ta;
			}
			data.TouchActionLength = actionSkill.TouchActionLength;
			data.isSuperArmor = (actionSkill.superArmor == 0) ? false : true;
			data.isInvincible = (actionSkill.invincible == 0) ? false : true;
			data.category		= (Refer.ActionSkillCategory)actionSkill.category;

			data.cameraMotionName = actionSkill.cameraMotionName;

			data.qte.Setup(actionSkill.quickTimeEvents);

			var limit = actionSkill.maxDamageRate;
			{
				data.limitDamageUpRate = limit;
			}

			// conditionType decides what cVal1–cVal3 mean; values with no case leave the related
			// fields at their defaults.
			switch (actionSkill.conditionType)
			{
				// cVal2 packs two values. Example: 150020 / 1000 = 150 by integer division, times
				// 0.01 gives 1.5 charge time, and 150020 % 1000 = 20 becomes the orchestra value.
				case 100:
				case 101:
				{
					data.changeSkillType		= ChangeSkillType.Charge;
					data.changeSkillId			= actionSkill.cVal1;
					data.changeSkillChargeTime	= ((actionSkill.cVal2 / 1000) * 0.01f);
					data.chargeOrchestraTypeKr =  actionSkill.conditionType;
					data.chargeOrchestraValKr  = actionSkill.cVal2 % 1000;
				}
				break;

				case 1:
				{
					data.changeSkillType		= ChangeSkillType.Charge;
					data.changeSkillId			= actionSkill.cVal1;
					// Example: cVal2 = 2500 gives 2.5.
					data.changeSkillChargeTime	= (actionSkill.cVal2 * 0.001f);
				}
				break;

				case 2:
				{
					data.skillRecastTime		= (actionSkill.cVal1 * 0.001f);
					data.isRecastAtStart		= (actionSkill.cVal2 > 0);
				}
				break;

				// Example: cVal1 = 3000 gives recast 3.0. cVal2 = 123045 gives tmp 123, wait 45 *
				// 0.01 = 0.45, target 123 % 10 = 3, and condition type 123 / 10 = 12.
				case 3:
				{
					data.skillRecastTime = (actionSkill.cVal1 * 0.001f);
					int tmp = actionSkill.cVal2 / 1000;
					data.batonTouchEnableWaitTime = (actionSkill.cVal2 % 1000) * 0.01f;
					data.batonTouchTarget = (tmp % 10);
					data.batonTouchConditionType = (tmp / 10);
					data.batonTouchConditionValue = actionSkill.cVal3;
				}
				break;

				case 4:
				{
					data.counterSkillCondition	= actionSkill.cVal1;
					data.counterSkillParametor	= actionSkill.cVal2;
					data.counterSkillId			= actionSkill.cVal3;
				}
				break;

				case 5:
				{
					// Stores this skill's own id, not a cVal value.
					data.startUpSkillId			= actionSkill.skillId;
				}
				break;

				case 6:
				{
					data.IsInvalidOnTouch		= true;
				}
				break;

				// HP・SP設定 ここから
				case 7: ChangeSkill(ChangeSkillCondition.HpRateUpper, ref data, ref actionSkill); break;
				case 8: ChangeSkill(ChangeSkillCondition.HpRateLower, ref data, ref actionSkill); break;
				case 9: ChangeSkill(ChangeSkillCondition.SpRateUpper, ref data, ref actionSkill); break;
				case 10: ChangeSkill(ChangeSkillCondition.SpRateLower, ref data, ref actionSkill); break;
				// HP・SP設定 ここまで

				// OrbChange ここから
				case 11:
				{
					// Unpacked like case 10, and also marked as an orb change.
					ChangeSkill(ChangeSkillCondition.SpRateLower, ref data, ref actionSkill);
					data.changeSkill_OrbChanged = true;
				}
				break;
				// OrbChange ここまで

			    case 12:
			    {
				    data.IsCharismaSkill = true;
					data.skillRecastTime = (actionSkill.cVal1 * 0.001f);
					data.summonPlayerTime = (actionSkill.cVal2 * 0.001f);
				}
			    break;

				//クールタイム
				case 13:
				{
					data.skillRecastTime = (actionSkill.cVal1 * 0.001f);
					data.useCoolTime = true;
				}
				break;

				//オート支援
				case 14:
				{
					// conditionValueList and copiableBuffList stay null here;
					// SetupAutoSupportSkillCondition must run before they are read.
					data.autoSupportInfo = new Data.AutoSupportInfo();
					data.skillRecastTime = (actionSkill.cVal1 * 0.001f);
					//条件
					data.autoSupportInfo.conditionType = (ActionSkillTable.Data.AutoSupportInfo.ConditionType)(actionSkill.cVal2);
				}
				break;
			}

			// Only exactly 1 counts as true, whereas the other flags above treat any non-zero
			// value as true.
			data.allUnitFlag = ((actionSkill.allUnitFlag == 1) ? true : false);

			if (!Datas.ContainsKey(data.skillId))
			{
				Datas.Add(data.skillId, data);
			}
		}
	}

	/// <summary>
	/// Gathers every positive changeSkillEffect, which only ChangeSkill sets. Repeated ids are
	/// kept, and an empty table yields an empty list.
	/// </summary>
	public static List<int> GetEffectIdList()
	{
		List<int> effectIdList = new List<int>();
		if (Datas != null)
		{
			foreach (Data data in Datas.Values)
			{
				if (0 < data.changeSkillEffect)
				{
					effectIdList.Add(data.changeSkillEffect);
				}
			}
		}
		return effectIdList;
	}

	/// <summary>
	/// cVal2 is read as decimal digit groups. Example: 1502550 % 100 = 50 gives rate 0.5; 15025 %
	/// 100 = 25 gives remaining time 2.5; 150 % 1000 = 150 gives charge time 15.0, so the type
	/// becomes Charge. A zero charge time leaves the type at None.
	/// </summary>
	private static void ChangeSkill(ChangeSkillCondition condition, ref Data data, ref QuestGenerateModel.ActionSkill actionSkill)
	{
		data.changeSkillId = actionSkill.cVal1;
		data.changeSkillCondition = condition;
		data.changeSkillEffect = actionSkill.cVal3;

		int tmp = actionSkill.cVal2;
		data.changeSkillRate = (tmp % 100) * 0.01f;
		tmp /= 100;
		data.changeSkillEnableRemainTime = (tmp % 100) * 0.1f;
		tmp /= 100;

		data.changeSkillChargeTime = (tmp % 1000) * 0.1f;
		data.changeSkillType = (data.changeSkillChargeTime > 0)
							   ? ChangeSkillType.Charge
							   : ChangeSkillType.None;
	}

	/// <summary>
	/// Returns the sum of HealData.CalculateHealValue over every hit of every known attack id; ids
	/// missing from AttackTable are skipped. Example: attack 1000 with rate 0.25 gives
	/// attackParameter 1000 + 250 = 1250.
	/// </summary>
	public static int CalculateAttackValueForAI(int attack, float actionSkillBuffRate, Data asData, float healUpRate, int healUpValue)
	{
		int healSum = 0;

		// バフ込みの攻撃値算出
		int attackParameter = attack + (int)(attack * actionSkillBuffRate);

		foreach(int attackId in asData.attackIds)
		{
			if(!AttackTable.Datas.ContainsKey(attackId))
			{
				continue;
			}

			AttackTable.Data attackData = AttackTable.Datas[attackId];

			var hitDatas = attackData.hitDatas;
			foreach(var hitData in hitDatas)
			{
				healSum += HealData.CalculateHealValue(attackParameter, hitData, actionSkillBuffRate, healUpRate, healUpValue);
			}
		}

		return healSum;
	}

	/// <summary>
	/// 手動カットインキーの設定名を取得
	/// </summary>
	public static void ScanManualSkillCameraKey()
	{
		//アクションスキル全種に対して
		foreach (var myData in Datas.Values)
		{
			// Must run after Datas and AttackTable.Datas are filled, since each attack's actionId
			// is looked up there.
			if(!myData.IsActionSkill())
			{
				//連携スキルのみ対象
				continue;
			}

			// Same object as myData, because every key equals its entry's skillId.
			Data data = Datas[myData.skillId];
			List<int> attackIds = data.attackIds;

			//アクションスキルに紐づく攻撃全てを情報をチェック
			for(int i = 0; i < attackIds.Count; ++i)
			{
				int attackId = attackIds[i];
				if (!AttackTable.Datas.ContainsKey(attackId))
				{
					continue;
				}

				AttackTable.Data atdata = AttackTable.Datas[attackId];
				ActionObjectTable aot =  Singleton<CharacterManager>.I.LoadAction(atdata.actionId) as ActionObjectTable;
				if(aot == null)
				{
					//アクションが無い
					continue;
				}

				var cameraList = new List<string>();
				aot.GetCameraAnimationNameList(cameraList);
				//アニメーション情報が無いアクションスキルはnullのままにする
				myData.ManualSkillCameraKeys = (cameraList.Count > 0) ? cameraList : null;

				// Touchable depends on the global player flag at scan time, so the tap scan
				// follows that mode.
				if(!data.Touchable)
				{
					continue;
				}

				for (int t = 0; t < data.TouchActionLength; ++t)
				{
					// Tap index t selects one of the TouchActionLength tap actions derived from
					// the attack data.
					var taot = Singleton<CharacterManager>.I.LoadAction(CharacterStateAction.GetTapActId(atdata, t)) as ActionObjectTable;
					if(taot == null)
					{
						continue;
					}

					var tapCameraList = new List<string>();
					taot.GetCameraAnimationNameList(tapCameraList);
					if (0 < tapCameraList.Count)
					{
						//生成していないなら生成
						if(myData.ManualTapSkillCameraKeys == null)
						{
							//TouchActionLength数分のMotionを格納できるように領域を確保しておく
							myData.ManualTapSkillCameraKeys = new Dictionary<int, List<string>>(data.TouchActionLength);
						}

						// If two attack ids both yield cameras for the same tap index t, the
						// names are merged into one list.
						if (myData.ManualTapSkillCameraKeys.ContainsKey(t))
						{
							myData.ManualTapSkillCameraKeys[t].AddRange(tapCameraList);
						}
						else
						{
							myData.ManualTapSkillCameraKeys.Add(t, tapCameraList);
						}
					}
				}
			}
		}
	}
}
