/// <summary>
/// Holds the charge state for one skill use: SP drains while the touch is held, the charge level
/// rises with time, and on release one box collision is made, sized for the level reached.
/// </summary>
public class ChargeAttackSkill {
    private Player owner;
    private UserController userController;
    private int objectId = -1;
    private int skillId;
    private int attackLevel = -1;
    private bool isCharging;
    private int totalDecreaseSp;
    private float decreaseSpTimer;
    private float levelUpTimer;
    private float collisionTimer;
    private int currentLevel;
    private AttackTable.Data attackData;
    private System.Collections.Generic.List<float> hitSizeList = new System.Collections.Generic.List<float>();
    private float decreaseSpInterval;
    private float levelUpTime;
    private int chargeEffectId;
    private string chargeSe;
    private UnityEngine.Vector3 hitOffset;
    private int attackOrder;
    private int hitEffectId;
    private int maxLevel = -1;
    private float collisionInterval = -1f;

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="args"></param>
    /// <param name="player"></param>
    public void Setup(object[] args, Player player)
    {
        // The setup args are read by position: max level, SP drain interval, level-up time, charge
        // effect id and charge sound name; a wrong type throws an invalid cast.
        this.owner = player;
        this.objectId = StageManager.I.GetStageObjectId(player);

        this.userController = this.owner.controller as UserController;

        this.decreaseSpTimer = 0.0f;
        this.levelUpTimer = 0.0f;

        this.totalDecreaseSp = 0;
        this.currentLevel = 0;

        this.skillId = this.owner.GetCurrentSkillId();
        this.maxLevel = (int)args[0];
        this.decreaseSpInterval = (float)args[1];
        this.levelUpTime = (float)args[2];
        this.chargeEffectId = (int)args[3];
        this.chargeSe = (string)args[4];

        // The touch handlers are added here and removed only in DecreaseSp, so calling Setup twice
        // without a release adds each handler twice.
        this.SetTouchDelegate();
    }

    /// <summary>
    /// Entries that fail to parse are skipped, which moves every later size down one slot against
    /// the level index.
    /// </summary>
    private void AddHitSizeList(string param)
    {
        float hitSize = 0.0f;

        if (float.TryParse(param, out hitSize)) {
            this.hitSizeList.Add(hitSize);
        }
    }

    private void SetTouchDelegate()
    {
        if (this.userController == null) return;

        userController.OnTouchDownDelegate += this.ChargeStart;
        userController.OnTouchUpDelegate += this.ChargeEnd;
    }

    private void RemoveTouchDelegate()
    {
        if (this.userController == null) return;

        userController.OnTouchDownDelegate -= this.ChargeStart;
        userController.OnTouchUpDelegate -= this.ChargeEnd;
    }

    /// <summary>
    /// 毎フレーム呼ばれます
    /// </summary>
    public void Update()
    {
        if (this.isCharging) {
            this.CountSpTimer();
            this.CountLevelTimer();
        }

        this.CountCollisionTimer();
    }

    /// <summary>
    /// One SP is taken from the displayed value each time the timer passes the interval. With an
    /// interval of 0.5 and a two-second hold, four SP are recorded. When the displayed SP reaches
    /// zero the charge is ended.
    /// </summary>
    private void CountSpTimer()
    {
        this.decreaseSpTimer += TimeManager.I.DeltaTime3D;
        // An interval of zero or less turns the drain off entirely.
        if (this.decreaseSpInterval > 0.0f && this.decreaseSpInterval < this.decreaseSpTimer) {
            this.decreaseSpTimer = 0.0f;
            ++this.totalDecreaseSp; // SP減少記録
            --this.owner.DisplaySp; // SP減少表示
            if (this.owner.DisplaySp <= 0) {
                this.owner.DisplaySp = 0;
                this.ChargeEnd();
            }
        }
    }

    /// <summary>
    /// The level stops at maxLevel - 1, so with maxLevel 3 the levels run 0, 1, 2. Effect and sound
    /// variants are picked by the level being left, so level 0 plays effect id + 0 and "se_0".
    /// </summary>
    private void CountLevelTimer()
    {
        this.levelUpTimer += TimeManager.I.DeltaTime3D;
        if (this.levelUpTimer >= this.levelUpTime && this.maxLevel - 1 > this.currentLevel) {
            if (this.chargeEffectId > 0) {
                this.owner.PlayEffect(this.chargeEffectId + this.currentLevel, string.Empty, UnityEngine.Vector3.zero);
            }

            if (!string.IsNullOrEmpty(this.chargeSe)) {
                SoundManager.I.PlaySplitSE(this.chargeSe + "_" + this.currentLevel.ToString());
            }

            this.levelUpTimer = 0.0f;
            ++this.currentLevel;
        }
    }

    /// <summary>
    /// Once the game leaves the GamePlay state, a pending collision is dropped so no hit is made
    /// after play has ended.
    /// </summary>
    private void CountCollisionTimer()
    {
        //判定の予約をキャンセル
        if (StageManager.IsValid() && StageManager.I.StateContext != null
           && StageManager.I.StateContext.CurrentState != null
           && StageManager.I.StateContext.CurrentState.GetID() != StageState.GamePlay) {
            collisionInterval = -1;
        }

        // A value of -1 means no collision is waiting; Attack sets a positive delay to arm one.
        if (this.collisionInterval <= 0f) return;

        this.collisionTimer += TimeManager.I.DeltaTime3D;
        // The timer is reset each time Attack arms a collision, so every attack counts from zero.
        if (this.collisionInterval < this.collisionTimer) {

            this.collisionInterval = -1f;

            this.CreateCollision();
        }
    }

    /// <summary>
    /// チャージ開始
    /// </summary>
    public void ChargeStart(UnityEngine.Vector2 pos)
    {
        this.isCharging = true;
    }

    /// <summary>
    /// チャージ終了
    /// </summary>
    public void ChargeEnd()
    {
        this.ChargeEnd(UnityEngine.Vector2.zero);
    }

    /// <summary>
    /// This skips to the last action of the current player action state, which moves on to the
    /// release attack.
    /// </summary>
    private void ChargeEnd(UnityEngine.Vector2 pos)
    {
        if (!this.isCharging) return;

        this.DecreaseSp();

        PlayerStateAction stateAction = this.owner.StateContext.CurrentState as PlayerStateAction;
        if (stateAction != null) {
            this.owner.StartCoroutine(this.owner.SkipCurrentAction(stateAction, stateAction.actions.Count - 1));
        }
    }

    /// <summary>
    /// 減SP処理
    /// </summary>
    public void DecreaseSp()
    {
        if (!this.isCharging) return;

        this.RemoveTouchDelegate();
        this.isCharging = false;

        if (this.totalDecreaseSp > 0) {

            //自キャラが影衛の場合はSPの消費量が増える
            if (this.owner != null
               && this.owner.IsAdvancedJob()) {

                // Integer maths with the rate as a percent: 7 SP at spRate 150 gives 10, because
                // the fraction is dropped.
                this.totalDecreaseSp = this.totalDecreaseSp * GlobalDataManager.I.m_Player.info.advancedJobCalcInfo.spRate / 100;
            }

            this.owner.AddSp(-this.totalDecreaseSp, false);

            // マルチSP同期
            if (CoopManager.IsValid() && CoopManager.I.IsCoop && owner.IsOriginal) {
                Coop_Model_Sp param = new Coop_Model_Sp(-this.totalDecreaseSp);
                param.dest_object_id = this.objectId;
                CoopManager.I.SendInGameEventPacketBroadcast<Coop_Model_Sp>(param);
            }
        }
    }

    /// <summary>
    /// 攻撃
    /// </summary>
    /// <param name="args"></param>
    public void Attack(object[] args)
    {
        this.hitSizeList.Clear();

        int effectStartId = (int)args[0];
        Util.ParseString((string)args[1], ',', this.AddHitSizeList);
        this.hitOffset = (UnityEngine.Vector3)args[2];
        this.attackOrder = (int)args[3];
        this.hitEffectId = (int)args[4];
        float collisionInterval = (float)args[5];
        this.attackLevel = this.currentLevel;

        this.attackData = this.GetAttackData();
        // With no attack data nothing is armed, and the collision timer stays off.
        if (this.attackData == null) return;

        this.owner.PlayEffect(effectStartId + this.attackLevel, string.Empty, UnityEngine.Vector3.zero);
        this.collisionTimer = 0f;
        this.collisionInterval = collisionInterval;
    }

    private AttackTable.Data GetAttackData()
    {
        AttackTable.Data result = null;
        if (AttackTable.Datas.TryGetValue(this.owner.currentAttack.attackId, out result)) {
            return result;
        }

        return null;
    }

    private void CreateCollision()
    {
        // hitSizeList needs an entry for each level up to attackLevel. The box is always 5 units
        // tall.
        float size = this.hitSizeList[this.attackLevel];
        UnityEngine.Vector3 hitScale = new UnityEngine.Vector3(size, 5.0f, size);

        AttackCollision collision = AttackCollision.CreateAttackBoxCollision(this.owner, this.owner.gameObject, this.attackData, this.attackOrder + this.attackLevel, this.hitOffset, hitScale);

        if (collision != null) {
            collision.skillId = this.skillId;
            collision.HitEffectId = this.hitEffectId;
        }
    }

    /// <summary>
    /// 状態をリセット
    /// </summary>
    public void Reset()
    {
        // Any unpaid drain is paid first, and only then are the counters cleared.
        this.DecreaseSp();
        this.decreaseSpTimer = 0.0f;
        this.totalDecreaseSp = 0;
    }
}
