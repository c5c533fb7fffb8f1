using UnityEngine;

/// <summary>
/// Turns screen swipes into line-shaped burst attacks on the ground. A stroke is split wherever it
/// bends more than 90 degrees.
/// </summary>
public class DrawLineAttack : UnityEngine.MonoBehaviour {
    private const float LINE_LENGTH_MIN = 3.0f;
    private const float ANGLE_DEGREE_MAX = 90f;

    private Player Owner;
    private int TutorialEffectId;
    private int ProjectileWeaponId;
    private int AttackOrderNo;
    private float AttackWidth;
    private float EnableAttackSecPerCount = 0.2f;
    private float DrawTimer;
    private float TutorialIconWaitTime = 0.8f;

	private bool IsFieldCameraFix;
	private bool StartPosInit;

    private UnityEngine.Vector2 LastDrawPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 LastDrawVec = UnityEngine.Vector2.zero;
    private UnityEngine.Vector3 DrawStartPos = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 DrawEndPos = UnityEngine.Vector3.zero;

    private UnityEngine.Coroutine TutorialCoroutine;
    private UnityEngine.GameObject TutorialEffect;

    private System.Action OnUpdate;
    private System.Action OnComplete;

    //カメラ位置が固定の場合のダミーカメラ
	private UnityEngine.Camera DummyTargetCamera;

    // ========================================================================================== //
    // 初期化 & 開始
    private SkillCameraAnimePlayer SkillCameraAnimePlayer = new SkillCameraAnimePlayer();

    /// <summary>
    /// args[0] is not read here. The width comes as a percent, so 50 gives a width of half the line
    /// length.
    /// </summary>
    public void Setup(object[] args, Player owner, SkillCameraAnimePlayer skillCameraAnimPlayer, System.Action onUpdate, System.Action onComplete)
    {
        this.Owner = owner;
       this.SkillCameraAnimePlayer = skillCameraAnimPlayer;

        this.OnUpdate = onUpdate;
        this.OnComplete = onComplete;

        this.ProjectileWeaponId = (int)args[1];
        this.AttackWidth = (int)args[2] * 0.01f;
        this.TutorialEffectId = (int)args[3];
        this.EnableAttackSecPerCount = (float)args[4];
        this.AttackOrderNo = (int)args[5];
        this.TutorialIconWaitTime = (float)args[6];

        this.DrawStartPos = this.DrawEndPos = UnityEngine.Vector3.zero;
        this.LastDrawPos = this.LastDrawVec = UnityEngine.Vector2.zero;
        // The timer starts full so the first line can fire at once.
        this.DrawTimer = this.EnableAttackSecPerCount;

        // Only local user-controlled players take gesture input; others get attacks through
        // CreateLineAttackCoop.
        if ((this.Owner.controller as UserController) == null)
            return;

        // ジェスチャーのデリゲート再設定
        Gesture.onTouchDownE += this.onStartDraw;
        Gesture.onTouchE += this.onDraw;
        Gesture.onTouchUpE += this.onEndDraw;

        // チュートリアル用コルーチン開始
        if (this.TutorialCoroutine != null)
        {
            this.StopCoroutine(this.TutorialCoroutine);
            this.TutorialCoroutine = null;
        }
        this.TutorialCoroutine = this.StartCoroutine(this.DrawLineAttackTutorial());

        // 定点視点固定ステージかを調べて、Y軸回転だけ計算したカメラをつくります
        FieldCamera fc = Singleton<CameraManager>.I.root3D.GetComponent<FieldCamera>();
        this.IsFieldCameraFix = (fc != null && (fc.IsCameraFixStage() || fc.IsInvalidSkillProduction));
        // On fixed-camera stages a camera is made that looks straight down from the player and is
        // turned about its view axis by the angle to the field camera's flattened forward. Touches
        // are mapped through this camera.
        if (this.IsFieldCameraFix)
        {
            GameObject dummyCamera = new GameObject("dummycamera");
            this.DummyTargetCamera = dummyCamera.AddComponent<UnityEngine.Camera>();
            // This camera renders no layers; it is only used for coordinate conversion.
            this.DummyTargetCamera.cullingMask = 1 << UnityEngine.LayerMask.NameToLayer("Nothing");
            this.DummyTargetCamera.clearFlags = CameraClearFlags.Nothing;

            // プレイヤー位置から真下を向ける
            dummyCamera.transform.position = this.Owner.myTransform.Find("Root").position;
            dummyCamera.transform.forward = UnityEngine.Vector3.down;
            // Y軸で回転
            var up = dummyCamera.transform.up;
            var base_dir = fc.transform.forward;
            up.y = base_dir.y = 0;
            var angle = UnityEngine.Vector3.SignedAngle(up, base_dir, dummyCamera.transform.forward);
            dummyCamera.transform.Rotate(UnityEngine.Vector3.forward, angle);
        }
    }

    private void onStartDraw(UnityEngine.Vector2 pos)
    {
		if (this.IsFieldCameraFix)
		{// 定点視点固定ステージのときは、ダミーカメラからスクリーン座標->ステージ座標の変換を行います
			this.DrawStartPos = this.ConvertFieldCameraTouchPosToStagePos(pos);
		}
		else
		{// ゲームでのタッチの位置を取得します。
			this.DrawStartPos = this.SkillCameraAnimePlayer.ConvertTouchPosToStagePos(pos);
		}

		// ジェスチャーでの座標を記憶
        this.LastDrawPos = pos;
		// スタートの座標を格納した印
		this.StartPosInit = true;
    }

    /// <summary>
    /// A drag can arrive without a touch-down event, so the start is set from the first drag point.
    /// </summary>
    private void onDraw(UnityEngine.Vector2 pos)
    {
		if (!this.StartPosInit)
		{
			this.onStartDraw(pos);
		}

        // The first step after a start sets the reference direction; later angles are measured
        // against it.
        if (this.LastDrawVec == UnityEngine.Vector2.zero)
        {
            this.LastDrawVec = pos - this.LastDrawPos;
        }
        else
        {
            Vector2 dir = pos - this.LastDrawPos;
            float angle = UnityEngine.Vector2.Angle(this.LastDrawVec, dir);

            // A sharp turn ends the current line at this point and starts a new one from here.
            if (angle > ANGLE_DEGREE_MAX)
            {
                this.onEndDraw(pos);
                this.onStartDraw(pos);
            }
            else
            {
                this.LastDrawPos = pos;
            }
        }
    }

    private void Update()
    {
        this.DrawTimer += TimeManager.I.DeltaTime3D;

        // 更新呼出し
        Util.SafeInvoke(this.OnUpdate);
    }

    private void onEndDraw(UnityEngine.Vector2 pos)
    {
        // クールタイム中 or ポーズ中は攻撃できない
        if (this.DrawTimer < this.EnableAttackSecPerCount || InGameManager.I.IsDuringPause)
            return;

        if (this.IsFieldCameraFix)
        {// 定点視点固定ステージのときは、ダミーカメラからスクリーン座標->ステージ座標の変換を行います
            this.DrawEndPos = this.ConvertFieldCameraTouchPosToStagePos(pos);
        }
        else
        {// ゲームでのタッチの位置を取得します。
            this.DrawEndPos = this.SkillCameraAnimePlayer.ConvertTouchPosToStagePos(pos);
        }

        bool bCreated = this.CreateLineAttack();

        if (bCreated)
        {// ライン攻撃発生
            this.EndTutorial();
            this.DrawTimer = 0.0f;
            this.LastDrawVec = new Vector2(0.0f, 0.0f);
        }
    }

    // ========================================================================================== //
    // 線攻撃実体化
    private bool CreateLineAttack()
    {
        // ライン中央座標と回転を算出
        Vector3 center = UnityEngine.Vector3.zero;
        center.x = this.DrawStartPos.x + (this.DrawEndPos.x - this.DrawStartPos.x) * 0.5f;
        center.z = this.DrawStartPos.z + (this.DrawEndPos.z - this.DrawStartPos.z) * 0.5f;

        float size = Vector3.Distance(this.DrawStartPos, this.DrawEndPos);
        // Lines shorter than 3 units make no attack and do not start the cooldown.
        if (size < LINE_LENGTH_MIN)
        {
            return false;
        }
        
        Quaternion rotation = Quaternion.LookRotation(this.DrawEndPos - this.DrawStartPos);

		// 攻撃生成
        var controller = this.Owner.Shoot(this.AttackOrderNo, this.ProjectileWeaponId, 0.0f, 0.0f) as DeformBurstBulletController;
        if (controller == null)
            return false;

        // 変形爆発へ指示
        Vector3 scale = new Vector3(this.AttackWidth * size, 1.0f, size);
        controller.transform.position = center;
        controller.transform.rotation = rotation;

        controller.DeformBurst(scale, rotation, size * 0.1f);
        controller.Burst();

        // マルチ発射パケット送信
        if (CoopManager.IsValid() && CoopManager.I.IsCoop && this.Owner.IsOriginal)
        {
            this.SendDrawLinePacket(size, center, rotation);
        }
        return true;
    }

    // ========================================================================================== //
    // チュートリアルアイコン
    private System.Collections.IEnumerator DrawLineAttackTutorial()
    {
        // 待機
        yield return new WaitForSeconds(this.TutorialIconWaitTime);
        if (InGameManager.I.IsDuringPause)
            yield return 0;

        // ロード開始
        string path = AssetModel.Effect.GetAssetPath(this.TutorialEffectId);
        AssetModel effectModel = ResourceManager.I.GetAssetModelImmediate(path, this);
        if (effectModel != null && (bool)effectModel.asset)
        {
            this.TutorialEffect = (GameObject)Instantiate(effectModel.asset);
            this.TutorialEffect.transform.SetParent(UIManager.I.UIParent.transform);
            this.TutorialEffect.transform.localPosition = UnityEngine.Vector3.zero;
            this.TutorialEffect.transform.localScale = UnityEngine.Vector3.one;
        }
    }

    // ========================================================================================== //
    // 終了
    public void Finish()
    {
        // ジェスチャ-デリゲートを削除
        Gesture.onTouchDownE -= this.onStartDraw;
        Gesture.onTouchE -= this.onDraw;
        Gesture.onTouchUpE -= this.onEndDraw;

        if (this.DummyTargetCamera != null)
        {
            GameObject.Destroy(this.DummyTargetCamera.gameObject);
        }

        this.EndTutorial();

        // 終了コールバック
        if (this.OnComplete != null)
        {
            this.OnComplete();
        }
    }

    // ダミーカメラからステージ座標に変換します
    private UnityEngine.Vector3 ConvertFieldCameraTouchPosToStagePos(UnityEngine.Vector2 touchPos)
    {
        // The depth is the camera height, so the screen point falls on the y 0 plane under a
        // camera looking straight down.
        Vector3 pos = new UnityEngine.Vector3(touchPos.x, touchPos.y, this.DummyTargetCamera.transform.position.y);
        UnityEngine.Vector3 temp = this.DummyTargetCamera.ScreenToWorldPoint(pos);

        temp.y = 0.0f;
        return temp;
    }

    // ========================================================================================== //
    // マルチ同期

    /// <summary>
    /// ライン攻撃パケット送信
    /// </summary>
    /// <param name="size"></param>
    /// <param name="centerPos"></param>
    private void SendDrawLinePacket(float size, Vector3 centerPos, Quaternion rotation)
    {
        Coop_Model_DrawLineAttack param = new Coop_Model_DrawLineAttack();

        param.dest_object_id = StageManager.I.GetStageObjectId(this.Owner);
        param.size = size;
        param.centerPos = centerPos;
        param.rotation = rotation;

        CoopManager.I.SendInGameEventPacketBroadcast<Coop_Model_DrawLineAttack>(param, true, null);
    }

    /// <summary>
    /// ライン攻撃マルチ開始受信
    /// </summary>
    /// <param name="param"></param>
    public void CreateLineAttackCoop(Coop_Model_DrawLineAttack param)
    {
        var controller = this.Owner.Shoot(this.AttackOrderNo, this.ProjectileWeaponId, 0.0f, 0.0f) as DeformBurstBulletController;
        if (controller == null)
            return;

        // 変形爆発へ指示
        Vector3 scale = new Vector3(this.AttackWidth * param.size, 1.0f, param.size);
        controller.transform.position = param.centerPos;
        controller.transform.rotation = param.rotation;

        controller.DeformBurst(scale, param.rotation, param.size * 0.1f);
        controller.Burst();
    }

    // ========================================================================================== //
    // 内部関数
    private void EndTutorial()
    {
        // ヘルプ演出
        if (this.TutorialCoroutine != null)
        {
            this.StopCoroutine(this.TutorialCoroutine);
            this.TutorialCoroutine = null;
            GameObject.Destroy(this.TutorialEffect);
            this.TutorialEffect = null;
        }
    }
}
