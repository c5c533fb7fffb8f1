/// <summary>
/// ステージで使用するハンデデータ
/// </summary>
public class HandicapParam {
    private Player owner;
    private QuestGenerateModel.Handicap questHandicap;
    private System.Collections.Generic.List<int> handicapBanSkillSlotList = new System.Collections.Generic.List<int>();


    private int handicapSpr;
    private int handicapForceSpr;
    private float hpGainDownRate;
    private float spGainDownRate;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public HandicapParam(Player owner, QuestGenerateModel.Handicap handicap) {
        this.owner = owner;
        this.questHandicap = handicap;
        this.Setup();
    }

    /// <summary>
    /// 減少SPRを取得
    /// </summary>
    public int GetHandicapSpr {
        get { return this.handicapSpr; }
    }

    /// <summary>
    /// 強制設定SPRを取得
    /// </summary>
    public int GetHandicapForceSpr {
        get { return this.handicapForceSpr; }
    }

    /// <summary>
    /// HP回復不可能
    /// </summary>
    public bool IsHandicapNotHpRecover {
        get;
        private set;
    }

    /// <summary>
    /// SP回復不可能
    /// </summary>
    public bool IsHandicapNotSpRecover {
        get;
        private set;
    }

    /// <summary>
    /// スキル使用不可能
    /// </summary>
    public bool IsHandicapSkillBanned {
        get;
        private set;
    }

    /// <summary>
    /// スキル使用不可能なスロット番号
    /// </summary>
    public System.Collections.Generic.List<int> GetHandicapBanSkillSlotList {
        get { return this.handicapBanSkillSlotList; }
    }

    /// <summary>
    /// HP回復量低下率、0.0が等倍、0.5で半分、1.0で0倍、-1.0で２倍
    /// </summary>
    public float GetHpGainDownRate {
        get { return this.hpGainDownRate; }
    }

    /// <summary>
    /// SP回復量低下率、0.0が等倍、0.5で半分、1.0で0倍、-1.0で２倍
    /// </summary>
    public float GetSpGainDownRate {
        get { return this.spGainDownRate; }
    }

    #region privateメソッド

    /// <summary>
    /// セットアップ
    /// </summary>
    private void Setup() {
        if (this.questHandicap == null ||
		   !this.questHandicap.IsHandicap)
            return;
        
        // HPの強制設定
        if(this.questHandicap.IsHandicapHP)
		{
            // The forced HP is at least 1 and no more than MaxHp. It replaces the current HP and
            // does not change the maximum.
            this.owner.Hp = UnityEngine.Mathf.Max(1, (int)this.questHandicap.InitHP);
            //owner.MaxHpとは違い、ハンデ中のhpそのものとして使用する
            if (this.owner.Hp > this.owner.MaxHp)
            {
                this.owner.Hp = this.owner.MaxHp;
            } 
		}
        // SPの強制設定
        if (this.questHandicap.IsHandicapSP) {
            // The forced SP is kept between 0 and MaxSp.
            this.owner.Sp = UnityEngine.Mathf.Max(0, (int)this.questHandicap.InitSP);
            //owner.MaxSpとは違い、ハンデ中のspそのものとして使用する
            if (this.owner.Sp > this.owner.MaxSp) {
                this.owner.Sp = this.owner.MaxSp;
            }
        }

        // SPRの設定
        if ((int)this.questHandicap.AddSPR < 0) {
            this.handicapSpr = (int)this.questHandicap.AddSPR;
        }
        else if ((int)this.questHandicap.AddSPR > 0) {
            this.handicapForceSpr = (int)this.questHandicap.AddSPR;
        }

        if (this.questHandicap.IsBanHpHealAll) {
            this.IsHandicapNotHpRecover = true;
        }

        if (this.questHandicap.IsBanSpHealAll) {
            this.IsHandicapNotSpRecover = true;
        }

        // 使用不可能なスキルをスキルスロットから再考
        this.SetBanSkill();
        
        
		// If the same effect appears twice, the last entry wins. A val1 of 50 gives a rate of 0.5,
		// which halves recovery.
		int dataCount = this.questHandicap.data.Count;
        for (int i=0;i < dataCount;++i)
		{
			var d = this.questHandicap.data[i];
            Refer.HandicapType handicapType = (Refer.HandicapType)d.effect;

			// それぞれのハンデに合わせて設定
            switch (handicapType) { 
			case Refer.HandicapType.HpGainDown: // HP回復量ダウン
                    this.hpGainDownRate = d.val1 * 0.01f;
                    break;

                case Refer.HandicapType.SpGainDown: // SP回復量ダウン
                    this.spGainDownRate = d.val1 * 0.01f;
                    break;

                case Refer.HandicapType.ParameterDown: // ステータスダウン
                    break;
			}
		}
    }

    /// <summary>
    /// Checks the four skill slots by their category. Empty slots are negative and are skipped. The
    /// ban flag is set only when a slot is added.
    /// </summary>
    private void SetBanSkill() {
        if (this.questHandicap == null) return;

        this.handicapBanSkillSlotList.Clear();
        this.IsHandicapSkillBanned = false;

        // スロットごとに使用不可チェック
        for (int i = 0; i < 4; ++i) {
            int id = owner.GetSlotActionSkillId(i);
			if (id < 0)
				continue;
		
            // The indexer throws if the skill id is missing from the table.
            ActionSkillTable.Data d = ActionSkillTable.Datas[id];
            switch (d.category) {
                case Refer.ActionSkillCategory.Heal: // 回復
                    if (this.questHandicap.IsBanOnHeal) {
                        this.AddBanSlot(i);
                    }
                    break;

                case Refer.ActionSkillCategory.NearAttack: // 近接攻撃
                    if (this.questHandicap.IsBanOnNearAttack) {
                        this.AddBanSlot(i);
                    }
                    break;

                case Refer.ActionSkillCategory.FarAttack: // 遠距離攻撃
                    if (this.questHandicap.IsBanOnFarAttack) {
                        this.AddBanSlot(i);
                    }
                    break;

                case Refer.ActionSkillCategory.Reinforcement: // 基本強化
                    if (this.questHandicap.IsBanOnReinforcement) {
                        this.AddBanSlot(i);
                    }
                    break;

                case Refer.ActionSkillCategory.OperationAttack: // オペレーションアタック
                    if (this.questHandicap.IsBanOnOperation) {
                        this.AddBanSlot(i);
                    }
                    break;

                case Refer.ActionSkillCategory.ChangeForm: // フォームチェンジ
                    if (this.questHandicap.IsBanOnChangeForm) {
                        this.AddBanSlot(i);
                    }
                    break;
            }
        }
    }

    private void AddBanSlot(int slotNo) {
        if (!this.handicapBanSkillSlotList.Contains(slotNo)) {
            this.handicapBanSkillSlotList.Add(slotNo);
            this.IsHandicapSkillBanned = true;
        }
    }

    #endregion

    /// <summary>
    /// 指定スロットはスキル使用不可なら true
    /// </summary>
    /// <param name="slotNo"></param>
    /// <returns></returns>
    public bool IsBanSkillBySlotNo(int slotNo) {
        if (this.handicapBanSkillSlotList.Contains(slotNo))
            return true;

        return false;
    }
}
