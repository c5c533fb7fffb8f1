/*
 * A box-shaped shadow-clone attack with its own setup. It reads the interval, length, width and
 * attach point from the settings row, the collision count from the given hit's value, and the
 * damage from the following row. Update bursts immediately at timer 0 and then after each
 * interval. OnBurst first lets subclasses resize the box through UpdateEffectSize and then creates
 * box collisions with the current center and size. The effect is parented to an owner bone chosen
 * by effectPoint.
 */
using UnityEngine;

public class ShadowCloneAttackRect : ShadowCloneAttackInsideField
{
    /// <summary>
    /// Codes 1 to 6 select a named bone; any other value attaches the effect to the owner root.
    /// </summary>
    protected int effectPoint;
    protected float length;
    protected float width;
    protected Vector3 center;
    protected Vector3 size;

    private AttackTable.Data damageAtkData = null;

    //--------------------------------------------------------------
	/*!
	 * @brief	作成時に呼ばれる
    */
    //--------------------------------------------------------------
    public override void Setup(int id, Character owner, EffectController effect, int burstEffectId, AttackTable.HitData hit, bool isAutoDistributeTarget, int setSkillId)
    {
        // Base Setup is not called, so range, ignoreAttack and HitNum keep their default values.
        this.id = id;
        this.owner = owner;
        this.burstEffectId = burstEffectId;
        effectController = effect;

        IsSendPacket = true;
        autoDistributeTarget = isAutoDistributeTarget;
        skillId = setSkillId;

        int attackId = hit.attackId;
        AttackTable.Data attackData = AttackTable.Datas[attackId];
        int orderNum = hit.orderId + 1;
        AttackTable.HitData interval = attackData.hitDatas[orderNum];

        // The collision count comes from the given hit's value, not from num0 of the settings row
        // as in the base.
        orderIdNum = hit.value;
        intervalTime = interval.value / 1000f;
        // Divided by 1000, so 4000 gives 4.0.
        length = interval.num1 / 1000f;
        width = interval.num2 / 1000f;

        this.hit = attackData.hitDatas[orderNum + 1];

        //攻撃力などのパラメータの判定の場所におくの注意する
        size = new Vector3(length, 5f, width);
        // y is half the fixed height of 5, so the box rests on the effect's origin plane. z 0
        // centers it along that axis.
        center = new Vector3(0f, size.y / 2.0f, 0f);

        effectPoint = interval.knockBack;

		InitTransform();

        // Damage data is looked up by the damage row's own attack id, which can differ from the
        // settings row's attack id.
        damageAtkData = AttackTable.Datas[this.hit.attackId];
    }

    //--------------------------------------------------------------
    /*!
     * @brief	攻撃の発射処理
    */
    //--------------------------------------------------------------
    override protected void Update()
    {
        // The check runs before the timer advances, so the first frame, at timer 0, bursts right
        // away.
        if (timer - beforeAttackTime > intervalTime || timer == 0.0f)
        {
            beforeAttackTime = timer;
            OnBurst();
        }
        float delta = Singleton<TimeManager>.I.DeltaTime3D;
        timer += delta;
    }

    override protected void OnBurst()
    {
        UpdateEffectSize();

        if (IsHitCheck() == false)
        {
            return;
        }

        CreateAttackColision(orderIdNum);
    }

    /// <summary>
    /// Hook for subclasses to change center and size before the collisions are built. It is empty
    /// here.
    /// </summary>
    virtual protected void UpdateEffectSize()
    {
    }

    override protected AttackCollision[] CreateAttackColision(int num)
    {
        AttackCollision[] collisions = new AttackCollision[num];
        int orderIdIndex = hit.orderId;
        // 攻撃判定生成
        for (int i = 0; i < num; i++)
        {
            // Each box uses the current center and size, with consecutive order ids from the
            // damage row.
            AttackCollision attackCollision = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, damageAtkData, orderIdIndex + i, center, size, string.Empty, 0.1f);
            attackCollision.skillId = skillId;
            collisions[i] = attackCollision;
        }
        
        return collisions;
    }

	override protected void InitTransform() 
    {
		if( effectController != null ) {
            string targetName = string.Empty;
            switch (effectPoint)
            {
                case 1:
                    targetName = "Root_d";
                    break;
                case 2:
                    targetName = "Spine_d";
                    break;
                case 3:
                    targetName = "Neck1_d";
                    break;
                case 4:
                    targetName = "Neck2_d";
                    break;
                case 5:
                    targetName = "Head_d";
                    break;
                case 6:
                    targetName = "Mouth_d";
                    break;
            }
            // Unmatched codes, including 0, leave targetName empty and fall back to the owner's
            // root.
            if (string.IsNullOrEmpty(targetName))
            {
			    effectController.myTransform.parent = owner.transform;
            }
            else
            {
                effectController.myTransform.parent = owner.SearchTransform(targetName);
            }
			effectController.myTransform.localRotation = Quaternion.identity;
		}
    }


}
