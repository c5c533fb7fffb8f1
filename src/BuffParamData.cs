/*
 * Combines the buff and debuff contributions of one character into a single Param, read through
 * addParam. Contributions are kept in two places: an unkeyed list and an int-keyed dictionary. The
 * register, update and remove methods only change these collections and set a dirty flag.
 * LateUpdate does the work: it resets the totals and sums every entry, keyed entries first. Floats
 * and ints are added, booleans are OR-ed, and the per-element arrays are added index by index.
 * After a rebuild, an owner with a UserController has UpdatePunicon called on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffParamData
{
    /// <summary>
    /// オーナーキャラ
    /// </summary>
    private Character owner;

    /// <summary>
    /// 値更新フラグ
    /// </summary>
    private bool updateFlag;

    /// <summary>
    /// リストのバッファデータ
    /// </summary>
    private readonly List<Param> datas = new List<Param>();

    /// <summary>
    /// 特定のIDで登録されたバッファデータ
    /// </summary>
    private readonly Dictionary<int, Param> dataFromId = new Dictionary<int, Param>();

    // 現在の値
    private Param buffParam = new Param();

    // 入出力
    public Param addParam
    {
        // Always returns the same Param instance, so a caller holding it sees the totals change
        // after each rebuild. Reset and Add change it in place and never replace it.
        get { return this.buffParam; }
        private set { this.buffParam = value; }
    }

    /// <summary>
    /// Rebuilds only when a change was flagged since the last Reset, so several changes in one
    /// frame cost a single rebuild.
    /// </summary>
    public void LateUpdate()
    {
        if (!updateFlag)
        {
            return;
        }

        // Reset zeroes the totals and clears the flag before summing, so the totals are recomputed
        // from scratch and never carry over between rebuilds.
        Reset();

        // IDアリのバッファデータ
        foreach (var data in this.dataFromId.Values)
        {
            Add(data);
        }

        // リストのバッファデータ
        foreach (var data in this.datas)
        {
            Add(data);
        }

        // Without Init, the owner is null; the totals are still rebuilt, but no controller is
        // notified.
        if (owner == null)
        {
            return;
        }

        var userController = owner.controller as UserController;
        if (null != userController)
        {
            // Passes true when the controller is not charging.
            userController.UpdatePunicon(!userController.IsCharge());
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Character chara)
    {
        // Reset also clears any pending flag, so entries registered before Init are not summed
        // until a later change sets the flag again.
        this.owner = chara;
        Reset();
    }

    /// <summary>
    /// リストにデータを登録
    /// </summary>
    public void RegisterParam(Param data)
    {
        // Param does not override equality, so this compares references. Registering the same
        // instance twice adds nothing, but the flag is still set, so re-registering works like
        // UpdateParam.
        if (!this.datas.Contains(data))
        {
            this.datas.Add(data);
        }

        this.updateFlag = true;
    }

    /// <summary>
    /// リストのデータを更新
    /// </summary>
    public void UpdateParam()
    {
        // The list holds references, so a caller edits a registered Param in place and then calls
        // this to have the change summed at the next LateUpdate.
        this.updateFlag = true;
    }

    /// <summary>
    /// リストのデータを削除
    /// </summary>
    public void RemoveParam(Param data)
    {
        // Removing a Param that is not in the list still sets the flag and triggers a rebuild.
        this.datas.Remove(data);
        this.updateFlag = true;
    }

    /// <summary>
    /// リストにIDと関連付けて、データを登録
    /// </summary>
    public void RegisterParam(int idx, Param data)
    {
        // An id that already exists is left untouched and no rebuild is flagged; UpdateParam(idx,
        // data) is the way to replace it.
        if (!this.dataFromId.ContainsKey(idx))
        {
            this.dataFromId.Add(idx, data);
            this.updateFlag = true;
        }
    }

    /// <summary>
    /// リストのをIDキーで、データを更新
    /// </summary>
    public void UpdateParam(int idx, Param data)
    {
        // Unknown ids are ignored, so this never adds an entry; RegisterParam(idx, data) has to
        // come first.
        if (this.dataFromId.ContainsKey(idx))
        {
            this.dataFromId[idx] = data;
            this.updateFlag = true;
        }
    }

    /// <summary>
    /// リストのをIDキーで、データを削除
    /// </summary>
    public void RemoveParam(int idx)
    {
        // Removing an unknown id does nothing and flags no rebuild.
        if (this.dataFromId.ContainsKey(idx))
        {
            this.dataFromId.Remove(idx);
            this.updateFlag = true;
        }
    }

    /// <summary>
    /// 現在値をリセット
    /// </summary>
    public void Reset()
    {
        // Every field summed in Add needs a matching reset line here; otherwise its old total
        // would carry into the next rebuild.
        this.addParam.atkUpRate         = 0.0f;
        this.addParam.defUpRate         = 0.0f;
        this.addParam.hitUpRate         = 0.0f;
        this.addParam.spdUpRate         = 0.0f;
        this.addParam.atkSpdUpRate      = 0.0f;
        this.addParam.spDownRate        = 0.0f;
        this.addParam.actionSkillDamageUpRate = 0.0f;
        this.addParam.actionSkillUpRate = 0.0f;
        this.addParam.normalAttackDamageUpRate = 0.0f;
        this.addParam.specialAttackDamageUpRate = 0.0f;
        this.addParam.criticalDamageUpRate = 0.0f;
        this.addParam.criticalOccurrenceUpRate = 0.0f;
        this.addParam.attackSprUp       = 0;
        this.addParam.attackSprDown     = 0;
        this.addParam.invalidBadStatus  = false;
        this.addParam.invalidActionSkill1 = false;
        this.addParam.invalidActionSkill2 = false;
        this.addParam.invalidAtkVal     = false;
        this.addParam.invalidDefVal     = false;
        this.addParam.invalidHitVal     = false;
        this.addParam.flying            = false;

        this.updateFlag = false;

        // The arrays are zeroed in place, not reallocated, so their lengths stay at the number of
        // ElementType names.
        for (var i = 0; i < this.addParam.elementAttackDamageUpRate.Length; ++i)
        {
            this.addParam.elementAttackDamageUpRate[i] = 0f;
        }
        for (var i = 0; i < this.addParam.elementDamageCutRate.Length; ++i)
        {
            this.addParam.elementDamageCutRate[i] = 0f;
        }
    }

    /// <summary>
    /// 現在値に加算。
    /// </summary>
    public void Add(Param data)
    {
        // Rates are added, not multiplied. Example: entries with atkUpRate 0.1 and 0.25 give a
        // total of 0.35.
        this.addParam.atkUpRate         += data.atkUpRate;
        this.addParam.defUpRate         += data.defUpRate;
        this.addParam.hitUpRate         += data.hitUpRate;
        this.addParam.spdUpRate         += data.spdUpRate;
        this.addParam.atkSpdUpRate      += data.atkSpdUpRate;
        this.addParam.spDownRate        += data.spDownRate;
        this.addParam.actionSkillDamageUpRate += data.actionSkillDamageUpRate;
        this.addParam.actionSkillUpRate += data.actionSkillUpRate;
        this.addParam.normalAttackDamageUpRate += data.normalAttackDamageUpRate;
        this.addParam.specialAttackDamageUpRate += data.specialAttackDamageUpRate;
        this.addParam.criticalDamageUpRate += data.criticalDamageUpRate;
        this.addParam.criticalOccurrenceUpRate += data.criticalOccurrenceUpRate;
        this.addParam.attackSprUp       += data.attackSprUp;
        this.addParam.attackSprDown     += data.attackSprDown;
        // A single entry with the flag set makes the total true, and no entry can turn it back to
        // false.
        this.addParam.invalidBadStatus  |= data.invalidBadStatus;
        this.addParam.invalidActionSkill1 |= data.invalidActionSkill1;
        this.addParam.invalidActionSkill2 |= data.invalidActionSkill2;
        this.addParam.invalidAtkVal     |= data.invalidAtkVal;
        this.addParam.invalidDefVal     |= data.invalidDefVal;
        this.addParam.invalidHitVal     |= data.invalidHitVal;
        this.addParam.flying            |= data.flying;

        // Indexes data's arrays with the totals' length; every Param sizes both arrays from the
        // same ElementType name count, so the indices line up.
        for (var i = 0; i < this.addParam.elementAttackDamageUpRate.Length; ++i)
        {
            this.addParam.elementAttackDamageUpRate[i] += data.elementAttackDamageUpRate[i];
        }
        for (var i = 0; i < this.addParam.elementDamageCutRate.Length; ++i)
        {
            this.addParam.elementDamageCutRate[i] += data.elementDamageCutRate[i];
        }
    }

    /// <summary>
    /// バフデバフ情報
    /// </summary>
    public class Param
    {
        /// <summary>
        /// Rate fields are only ever combined by addition in Add, and no range is enforced on them.
        /// </summary>
        public float atkUpRate;
        public float defUpRate;
        public float hitUpRate;
        public float spdUpRate;
        public float atkSpdUpRate;
        public float spDownRate;
        public float actionSkillDamageUpRate;
        public float actionSkillUpRate;
        public float normalAttackDamageUpRate;
        public float specialAttackDamageUpRate;
        public float criticalDamageUpRate;
        public float criticalOccurrenceUpRate;
        /// <summary>
        /// Each instance gets one slot per ElementType name, all starting at 0.
        /// </summary>
        public float[] elementAttackDamageUpRate    = new float[System.Enum.GetNames(typeof(Refer.ElementType)).Length];
        public float[] elementDamageCutRate         = new float[System.Enum.GetNames(typeof(Refer.ElementType)).Length];
        public int attackSprUp;
        public int attackSprDown;
        public bool invalidBadStatus;
        public bool invalidActionSkill1;
        public bool invalidActionSkill2;
        public bool invalidAtkVal;
        public bool invalidDefVal;
        public bool invalidHitVal;
        public bool flying;


        /// <summary>
        /// 何も効果がないか
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            //リストメンドイから手動確認
            if (0 != this.atkUpRate ||
                0 != this.defUpRate ||
                0 != this.hitUpRate ||
                0 != this.spdUpRate ||
                0 != this.atkSpdUpRate ||
                0 != this.spDownRate ||
                0 != this.actionSkillDamageUpRate ||
                0 != this.actionSkillUpRate ||
                0 != this.normalAttackDamageUpRate ||
                0 != this.specialAttackDamageUpRate ||
                0 != this.criticalDamageUpRate ||
                0 != this.criticalOccurrenceUpRate ||
                0 != this.attackSprUp ||
                0 != this.attackSprDown ||
                this.invalidBadStatus ||
                this.invalidActionSkill1 ||
                this.invalidActionSkill2 ||
                this.invalidAtkVal ||
                this.invalidDefVal ||
                this.invalidHitVal ||
                this.flying)
            {
                // Any nonzero scalar or any set flag means the Param has an effect.
                return false;
            }

            // The per-element arrays are checked last; any nonzero slot makes the Param non-empty.
            for (var i = 0; i < this.elementAttackDamageUpRate.Length; ++i)
            {
                if (this.elementAttackDamageUpRate[i] != 0f)
                {
                    return false;
                }
            }
            for (var i = 0; i < this.elementDamageCutRate.Length; ++i)
            {
                if (this.elementDamageCutRate[i] != 0f)
                {
                    return false;
                }
            }

            // A newly constructed Param is empty, because all its fields start at zero or false.
            return true;
        }
    }
}
