/*
 * Adds stage-aware jumping and aiming to Monster_2000 on a 7.5 by 13.5 rectangle centred at the
 * origin. The jump setup methods store a destination in stageTargetPos, chosen from four corners
 * and four edge midpoints. OmegaWarpOnJump moves the boss there, and FaceTargetCorner turns toward
 * a point chosen relative to that destination. OmegaShootBulletAtTarget scatters curve bullets
 * around the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster_92000 : Monster_2000 {
	static float STAGE_WIDTH = 7.5f;
	static float STAGE_LENGTH = 13.5f;

	static float STAGE_WIDTH_HALF = STAGE_WIDTH / 2.0f;
	static float STAGE_LENGTH_HALF = STAGE_LENGTH / 2.0f;
	
	static Vector3[] OmegaStageCornerList = new Vector3[]{
		new Vector3(STAGE_WIDTH_HALF, 0, -STAGE_LENGTH_HALF),
		new Vector3(-STAGE_WIDTH_HALF, 0, -STAGE_LENGTH_HALF),
		new Vector3(STAGE_WIDTH_HALF, 0, STAGE_LENGTH_HALF),
		new Vector3(-STAGE_WIDTH_HALF, 0, STAGE_LENGTH_HALF)
	};
	
	static Vector3[] OmegaStageMidpointList = new Vector3[]{
		new Vector3(STAGE_WIDTH_HALF, 0, 0),
		new Vector3(-STAGE_WIDTH_HALF, 0, 0),
		new Vector3(0, 0, STAGE_LENGTH_HALF),
		new Vector3(0, 0, -STAGE_LENGTH_HALF)
	};

	static int TARGET_PLAYER = 0;
	static int TARGET_CORNER = 1;
	static int TARGET_MIDPOINT = 2;

	int currentTarget;
	Vector3 stageTargetPos = new Vector3();
	
	public void OmegaSetJumpCornerTarget(bool oppositeSide)
	{
		stageTargetPos = OmegaTargetClosestStageCorner();
		
		if(oppositeSide)
		{
			// Negating mirrors the point through the centre, so corner (3.75,0,-6.75) becomes
			// (-3.75,0,6.75).
			stageTargetPos *= -1;
		}
	}

	public void OmegaSetRandomJumpCornerTarget(bool forceCorner)
	{
		Vector3 closest = OmegaTargetClosestStageCorner();

		List<Vector3> choices = new List<Vector3>();
		foreach(Vector3 choice in OmegaStageCornerList)
		{
			choices.Add(choice);
		}
		if(!forceCorner)
		{
			foreach(Vector3 choice in OmegaStageMidpointList)
			{
				choices.Add(choice);
			}
		}
		// The int overload of Random.Range excludes its upper bound, so the pick is uniform over
		// the 4 corners, or over 8 points when midpoints are allowed.
		stageTargetPos = choices[Random.Range(0, choices.Count)];
	}

	public void OmegaWarpOnJump()
	{
		myTransform.position = new Vector3( stageTargetPos.x, myTransform.position.y, stageTargetPos.z );

		bool is_coop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		// Only the original in a co-op session broadcasts the new position and yaw.
		if( is_coop && IsOriginal ) {
			Coop_Model_Position model = new Coop_Model_Position();
			model.position = myTransform.position;
			model.direction = myTransform.rotation.eulerAngles.y;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId( this );

			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast( model );
		}
	}

	Vector3 OmegaTargetClosestStageCorner()
	{
		Vector3 target = GetTargetPosition();
		Vector3 closest;
		closest = new Vector3();
		float closestDist = float.MaxValue;
		// Corners are checked first with a strict comparison, so a midpoint at the same distance
		// never replaces a corner.
		foreach(Vector3 corner in OmegaStageCornerList)
		{
			float dist = Vector3.Distance(corner, target);
			if(dist < closestDist)
			{
				closest = corner;
				closestDist = dist;
			}
		}
		foreach(Vector3 midPoint in OmegaStageMidpointList)
		{
			float dist = Vector3.Distance(midPoint, target);
			if(dist < closestDist)
			{
				closest = midPoint;
				closestDist = dist;
			}
		}
		return closest;
	}

	public void FaceTargetCorner(bool forceCorner)
	{
		if(null == TargetObject)
		{
			return;
		}
		Vector3 target = GetTargetPosition();
		
		Vector3 crossTargetCorner;
		crossTargetCorner = new Vector3();
		float closestCross = float.MaxValue;
		foreach(Vector3 corner in OmegaStageCornerList)
		{
			if(CornerTargetable(corner))
			{
				Vector3 myCorner = corner - myTransform.position;
				Vector3 myTarget = target - myTransform.position;
				// The magnitude equals |a||b|sinθ, so low values mean the point lies near the
				// boss-to-target line, and nearer points also score lower.
				float cross = Vector3.Cross(myCorner, myTarget).magnitude;
				if(cross < closestCross)
				{
					crossTargetCorner = corner;
					closestCross = cross;
				}
			}
		}
		if(!forceCorner)
		{
			foreach(Vector3 midPoint in OmegaStageMidpointList)
			{
				if(CornerTargetable(midPoint))
				{
					Vector3 myPoint = midPoint - myTransform.position;
					Vector3 myTarget = target - myTransform.position;
					float cross = Vector3.Cross(myPoint, myTarget).magnitude;
					if(cross < closestCross)
					{
						crossTargetCorner = midPoint;
						closestCross = cross;
					}
				}
			}
		}
		
		Vector3 lookDir = crossTargetCorner - myTransform.position;
		lookDir.y = 0;
		TargetRotate = Util.LookRotation(lookDir);
	}

	bool CornerTargetable(Vector3 corner)
	{
		// A zero stageTargetPos means no destination yet, so every point is allowed.
		if(object.Equals(Vector3.zero, stageTargetPos))
		{
			return true;
		}
		if(stageTargetPos.x == corner.x && stageTargetPos.z == corner.z)
		{
			return false;
		}
		// Otherwise only points on the destination's edge pass, and the destination itself never
		// does. For (3.75,0,-6.75), (3.75,0,6.75), (-3.75,0,-6.75), (3.75,0,0) and (0,0,-6.75)
		// pass. The nonzero checks stop shared zero coordinates from matching.
		if(stageTargetPos.x == corner.x && corner.x != 0)
		{
			return true;
		}
		if(stageTargetPos.z == corner.z && corner.z != 0)
		{
			return true;
		}
		return false;
	}
	
	public BulletController OmegaShootBulletAtTarget(object[] args)
	{
		int attackKey = (int)args[0];
		int bulletId = (int)args[1];
		float offsetZ = (float)args[2];
		float startTime = (float)args[3];
		string boneName = (string)args[4];
		// Arguments are cast by position, so args must hold int, int, float, float, string and
		// Vector3 in that order.
		Vector3 targetPosition = (Vector3)args[5];

		if( currentAttack == null ) {
			return null;
		}
		
		int skillId = -1;
		CharacterStateAction.SKILL_TYPE skillType = CharacterStateAction.SKILL_TYPE.NONE;
		if(this.StateContext != null && this.StateContext.CurrentState != null) {
			CharacterStateAction stateAction = this.StateContext.CurrentState as CharacterStateAction;
			if(stateAction != null) {
				skillId = stateAction.SkillId;
				skillType = stateAction.SkillType;
			}
		}

		var SpawnOffsetSec = GetAttackValue( currentAttack.hitDatas[ attackKey ] );
		var bullet = Shoot(attackKey, bulletId, offsetZ, startTime, boneName, targetPosition, true, 0, 10.0f);

		var curveBullet = bullet as CurveBulletController;
		if( curveBullet != null ) {

			Vector3 end = GetTargetPosition();
			// The end point is the target plus up to 0.7 units of xz jitter, then shifted toward
			// the boss by a random -0.5 to min(distance, 5.5). At distance 3 it lands between 0.5
			// beyond the target and the boss.
			end += new Vector3(Random.Range(-0.7f, 0.7f), 0, Random.Range(-0.7f, 0.7f));

			Vector3 refDirector = myTransform.position - GetTargetPosition();
			var originalMagnitude = refDirector.magnitude;
			refDirector.Normalize();
			end += refDirector * Random.Range( -0.5f , Mathf.Min(originalMagnitude, 5.5f) );

			curveBullet.SetupEndPosition( end, iTween.EaseType.easeInSine, 1f, 1f );
		}

		return bullet;
	}

	public void Stun()
	{
		KnockBack(StatusAilments.KnockBackType.BendBackward, Vector3.zero);
	}
}
