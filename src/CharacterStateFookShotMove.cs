/*
 * Pulls the owner toward targetObj in a straight line at a constant speed. OnEnter disables user
 * control and the collider, picks an end point, and derives the travel time. Update lerps the
 * position by elapsed time over moveTime and requests Idle when time is up. OnExit restores
 * control, targetability, gravity and the collider, removes the hook bullet, and in coop snaps
 * puppet owners to the end point.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのフックショットによるダッシュ移動
/// </summary>
public class CharacterStateFookShotMove : CharacterState
{
	/// <summary>
	/// フックショットの速さ
	/// </summary>
	public const float speed = 18.0f;

	public StageObject			targetObj;
	private	FookShotBulletController	fookBullet;
	
	private	Vector3			startPosition	= Vector3.zero;	// オブジェクト移動開始地点. 
	private Vector3			targetPosition	= Vector3.zero;	// 爪の移動目標地点.
	private float				moveTime		= 0.0f;	// 爪の移動時間
	private float				spentTime		= 0.0f;	// 爪の移動にかかった時間
	
	public CharacterStateFookShotMove(Character p, StageObject obj, FookShotBulletController bullet) : base(p)
	{
		this.targetObj = obj;
		this.fookBullet = bullet;
	}

	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.FookShotMove;
	}

	/// <summary>
	/// ステートに入ったときに一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		// With no target, Idle is requested and no positions or travel time are set up.
		if (this.targetObj == null)
		{
			this.owner.Idle( false );
			return;
		}

		// Input and the virtual stick are disabled only for a UserController owner, and OnExit
		// re-enables them under the same check.
		UserController controller = this.owner.controller as UserController;
		if (null != controller)
		{
			controller.enabled = false;
			Singleton<InGameManager>.I.IsValidOperation = false;//操作停止
			
			//操作スティックを非表示にする
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(false);
		}
		
		// 攻撃中、見せ場技中の扱いにすることで余計な移動モーション等の再生を防ぐ
		this.owner.ActingAction = Character.ActingActionMode.Normal;
		// 当たり判定：有効 → 無効
		this.owner.collider.enabled = false;
		//移動開始地点
		startPosition = owner.transform.position;
		//ターゲット地点を設定する<壁を考慮する>
		bool isCollied = false;
		// The mask contains only the StageCharaHit layer; the & 31 keeps the shift inside the
		// int's 32 bits.
		int mask = 0;
		int layer0 = LayerMask.NameToLayer("StageCharaHit");
		mask |= 1 << (layer0 & 31);
		Vector3 v = targetObj.myTransform.position - startPosition;
		Ray ray = new Ray(startPosition, v);
		RaycastHit hit;
		// Casts from the start point toward the target over exactly the distance between them, so
		// a hit means something on that layer lies in between.
		if ( Physics.Raycast( ray, out hit, v.magnitude, mask ) )
		{
			isCollied = true;
		}
		
		if( isCollied )
		{
			targetPosition = targetObj.transform.position;
		}
		else
		{
			// Without a hit, the end point stops short of the target's center by its weak point
			// radius. Example: distance 10 and radius 2 give per 0.8, so the end point is 8 units
			// from the start.
			float r = targetObj.GetWeakPointRadius();
			float dis = Vector3.Distance(startPosition, targetObj.transform.position);
			float per = (dis - r)/dis;
			targetPosition = Vector3.Lerp(startPosition, targetObj.transform.position, per);
		}
		
		
		//爪の移動時間を設定する
		moveTime = Vector3.Distance(startPosition, targetPosition) / speed;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		// 無重力
		this.owner.IsGravity = false;
		// 無敵
		this.owner.IsTargetable = false;
		
		Player p = this.owner as Player;
		if (null != p)
		{
			p.PlayMotionFookShotMove();
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		spentTime += Singleton<TimeManager>.I.DeltaTime3D;
		// Idle is only requested here; this frame still lerps and returns this. Vector3.Lerp
		// clamps per to 1, so overshooting time leaves the owner at targetPosition.
		if(spentTime >= moveTime)
		{
			owner.Idle( false );
			
		}
		//位置を更新する
		float per = spentTime/moveTime;
		this.owner.transform.position = Vector3.Lerp(startPosition, targetPosition, per);
		return this;
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		this.owner.ActingAction = Character.ActingActionMode.None;
		this.owner.IsTargetable = true;
		this.owner.IsGravity = true;
		
		// 当たり判定：無効→有効
		this.owner.collider.enabled = true;
		
		UserController controller = this.owner.controller as UserController;
		if (null != controller)
		{
			controller.enabled = true;
			Singleton<InGameManager>.I.IsValidOperation = true;
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(true);
		}
		
		if(fookBullet != null)
		{
			fookBullet.RemoveBullet(0f);
		}


		// In coop, a puppet owner is placed exactly on targetPosition. The first hook bullet found
		// in its bullets list is also removed.
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		// 野良キャラが対象だった場合は、同期が取れなくなるので位置補正を行います
		if (isCoop && owner.IsPuppet )
		{
			this.owner.transform.position = targetPosition;

			foreach (GameObject obj in this.owner.bullets)
			{
				FookShotBulletController fookBullet = obj.GetComponent<FookShotBulletController>();
				if (fookBullet != null)
				{
					fookBullet.RemoveBullet(0f);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 思考継続を有効にするか
	/// </summary>
	public override bool IsThinkingValid() { return false; }
}
