/*
 * After a valid hit, stops normal flight and follows the hit object by keeping the bullet at a
 * fixed local offset and rotation; following ends when the object is gone, dead or an enemy
 * monster no longer shown on the minimap.
 */
using System;
using UnityEngine;

/// <summary>
/// ナイフ等用。
/// ヒットした場合、ヒット先についていく処理。
/// </summary>
public class KnifeChaseBulletController : ChaseBulletController
{
	/// <summary>
	/// When set, it replaces the base Update, switching the bullet from flight to following.
	/// </summary>
	private Action m_update;
	private TargetInfo m_target = new TargetInfo();

	protected override void Update()
	{
		if (m_update != null)
		{
			m_update();
		}
		else
		{
			base.Update();
		}
	}

	protected override void OnHit( Collider colliHitOther )
	{
		base.OnHit( colliHitOther );
		// Returns unless the collider is either an invalid stage collision or a valid collision.
		if ( colliHitOther == null || (IsInvalidStageCollision(colliHitOther) == false && IsValidCollision( colliHitOther ) == false ))
		{
			return;
		}
		if ( m_target.stageObject != null && m_target.stageObject.gameObject == colliHitOther.gameObject )
		{
			return;
		}
		//ついていく先の情報を記憶
		m_target.stageObject = colliHitOther.gameObject.GetComponent< StageObject >();
		m_target.monster = m_target.stageObject as Monster;
		if ( m_target.stageObject != null )
		{
			// Stores the pose in the object's local space so it follows the object's movement and
			// rotation.
			m_target.bulletPosition = m_target.stageObject.myTransform.InverseTransformPoint( myTransform.position );
			m_target.bulletRotation = Quaternion.Inverse( m_target.stageObject.myTransform.rotation ) * myTransform.rotation;
		}

		m_update = UpdateBullet;		// つくようにする
	}

	/// <summary>
	/// ヒット先の座標にナイフをつける。
	/// 倒れたり、見えなくなったら止まる。
	/// </summary>
	private void UpdateBullet()
	{
		if ( m_target.stageObject == null || m_target.stageObject.IsDead() == true )
		{
			m_update = SetUpdateVelocity;	// 止める
			return;
		}
		if ( m_target.stageObject.stageObjectType == StageObject.StageObjectType.Enemy )
		{
			if ( m_target.monster != null && m_target.monster.IsDisplayMinimap() == false )
			{
				m_update = SetUpdateVelocity;	// 止める
				return;
			}
		}
		myTransform.position = m_target.stageObject.myTransform.TransformPoint( m_target.bulletPosition );
		myTransform.rotation = m_target.stageObject.myTransform.rotation * m_target.bulletRotation;
	}
}

/// <summary>
/// Holds the followed object, the same object as a Monster (null when it is not one), and the
/// bullet's pose relative to it.
/// </summary>
class TargetInfo
{
	public StageObject stageObject;
	public Monster monster;
	public Vector3 bulletPosition;
	public Quaternion bulletRotation;
}
