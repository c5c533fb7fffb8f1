/*
 * Tests which objects fall inside a fan-shaped area on the ground plane and draws that fan. Update
 * pushes degree, color and radius to the renderer every frame, and the stage object queries funnel
 * into IsInsideArea, which compares horizontal distance and angle against this transform. Query
 * methods scan the character or stage managers, apply an optional filter called with owner first,
 * and collect hits; some reuse cached lists that the next call overwrites. The private callbacks
 * grow the fan from zero to endValue, fade it out and destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 扇状の範囲を生成するクラス
/// </summary>
public class AngleArea : AreaBase {
	private const int TemporaryCapacityNum = 10;
	private const int TemporaryCapacityNumForTargetable = 30;
	/// <summary>
	/// Object the fan belongs to; filters receive it first, team checks compare against it, and the
	/// weak point test uses its facing.
	/// </summary>
	public StageObject owner;

	public float degree;
	public float radius;
	public float endValue;
	/// <summary>
	/// Set in Awake; until then IsInside(StageObject) returns false.
	/// </summary>
	protected Transform myTransform;

	/// <summary>
	/// Frame of the last cached character query; -1 forces the next call to recompute.
	/// </summary>
	private int lastCalcFrameCount = -1;
	private List<Character> temporaryCacheInsideCharacters = new List<Character>(TemporaryCapacityNum);
	private List<StageObject> insideTargetableObject = new List<StageObject>(TemporaryCapacityNumForTargetable);

	public Color color = Color.white;
	
	public AngleArea() {
	}

	protected void Awake() {
		myTransform = transform;
	}

	protected virtual void UpdateAngle() {
		renderer.material.SetFloat( "_Angle", degree );
		renderer.material.color = color;
		// Turns by half the angle and scales to the diameter, e.g. 90 degrees and radius 3 give a
		// -45 degree turn and scale 6.
		transform.localRotation = Quaternion.Euler(0, -degree * 0.5f, 0);
		transform.localScale = Vector3.one * radius * 2.0f;
	}

	void Update() {
		UpdateAngle();
		// Keeps the mesh just above ground at y 0.05.
		transform.position = new Vector3( transform.position.x, 0.05f, transform.position.z );
	}
	
	public override bool IsInside( StageObject chara ) {
		float sqrDistance;
		return IsInside( chara, out sqrDistance );
	}

	public bool IsInside( StageObject chara, out float sqrDistance ) {
		sqrDistance = 0.0f;

		if( null == myTransform ) {
			return false;
		}

		return IsInsideArea( chara, myTransform.position, myTransform.forward, radius, degree, out sqrDistance );
	}

	/// <summary>
	/// [static] 範囲内に存在するキャラクタの判定を行う
	/// </summary>
	/// <param name="chara"> 判定対象のキャラクタ</param>
	/// <param name="myPosition"> 扇状範囲の根元位置 </param>
	/// <param name="myForward"> 扇状範囲の正面方向ベクトル </param>
	/// <param name="radius"> 扇状範囲の半径 </param>
	/// <param name="degree"> 扇状範囲の角度（正面ベクトルを中心として左右に半分ずつの角度で広がる） </param>
	/// <param name="sqrDistance"> 判定に使用した２乗距離 </param>
	/// <returns>範囲内に存在する場合はtrue</returns>
	public static bool IsInsideArea( StageObject chara, Vector3 myPosition, Vector3 myForward, float radius, float degree, out float sqrDistance )
	{
		sqrDistance = 0.0f;

		if ( null == chara )
		{
			return false;
		}

		// Distance is measured on the XZ plane to the target's weak point, and the reach grows by
		// the weak point radius, e.g. radius 3 plus 0.5 accepts squared distances below 12.25.
		Vector3 diffPos = chara.GetWeakPointTransform().position - myPosition;
		diffPos.y = 0;
		sqrDistance = diffPos.sqrMagnitude;

		float len = radius + chara.GetWeakPointRadius();
		if ( sqrDistance < len * len )
		{
			if ( degree >= 360.0f )
			{
				//!< 360°のキャラなど
				return true;
			}
			else
			{
				// Both cosines are rounded to three places so targets on the edge count as inside:
				// at 90 degrees the limit is 0.707, and a target exactly 45 degrees off also
				// rounds to 0.707. A target at the same spot gives a zero direction and cos 0,
				// which passes only for fans of 180 degrees or more.
				float cos = Vector3.Dot( myForward, diffPos.normalized );	// 正面ベクトルと位置ベクトルの内積 == cos
				float limit_cos = Mathf.Cos( Mathf.Deg2Rad * degree * 0.5f );
				cos = ( float )System.Math.Round( cos, 3, System.MidpointRounding.AwayFromZero );
				limit_cos = ( float )System.Math.Round( limit_cos, 3, System.MidpointRounding.AwayFromZero );

				return cos >= limit_cos;
			}
		}
		return false;
	}

	public override bool IsInside( Character.ExtWeakPointInfo weakPoint ) {
		// Unlike the static test, the angle is taken from the owner's facing rather than this
		// transform, and there is no 360 degree shortcut.
		if( 0.0f > weakPoint.transform.position.y ) {
			return false;	// 地面内にめり込んだBOSSとかはここで飛ばす
		}

		Vector3 diffPos = weakPoint.transform.position - myTransform.position;
		diffPos.y = 0;

		float len = radius + weakPoint.radius;
		if( diffPos.sqrMagnitude < len * len ) {
			float cos = Vector3.Dot( owner.myTransform.forward, diffPos.normalized ); // 正面ベクトルと位置ベクトルの内積 == cos
			float limit_cos = Mathf.Cos( Mathf.Deg2Rad * degree * 0.5f );
			cos = (float)System.Math.Round( cos, 3, System.MidpointRounding.AwayFromZero );
			limit_cos = (float)System.Math.Round( limit_cos, 3, System.MidpointRounding.AwayFromZero );

			return cos >= limit_cos;
		}
		return false;
	}

	public override List<Character> GetCharactersInside( System.Func<StageObject, StageObject, bool> filter = null )
	{
		// Within one frame the first result is returned again whatever filter is passed; callers
		// must not keep or change the list, and ResetLastCalcFrameCount forces a rescan.
		if ( lastCalcFrameCount == Time.frameCount )
		{
			return temporaryCacheInsideCharacters;
		}
		lastCalcFrameCount = Time.frameCount;
		temporaryCacheInsideCharacters.Clear();

		GetCharactersInside( ref temporaryCacheInsideCharacters, filter );

		return temporaryCacheInsideCharacters;
	}

	/// <summary>
	/// Appends to ret without clearing it.
	/// </summary>
	public override void GetCharactersInside( ref List<Character> ret, System.Func<StageObject, StageObject, bool> filter )
	{
		if( Singleton<CharacterManager>.IsValid() ) {
			List<Character> valids = Singleton<CharacterManager>.I.GetValidCharas();

			for( var i = 0; i < valids.Count; ++i ) {
				Character chara = valids[i];
				if( null != filter && !filter(owner, chara) ) {
					continue;
				}

				if( IsInside( chara ) ) {
					ret.Add( chara );
				}
			}
		}
	}

	public override List<StageObject> GetStageObjectsInside( System.Func<StageObject, StageObject, bool> filter = null )
	{
		// Builds a new list on each call.
		List<StageObject> ret = new List<StageObject>(TemporaryCapacityNum);
		if( Singleton<StageManager>.IsValid() ) {
			foreach( StageObject stageObj in Singleton<StageManager>.I.stageObjects ) {
				if(null != filter && !filter( owner, stageObj ) ) {
					continue;
				}

				if( IsInside( stageObj ) ) {
					ret.Add( stageObj );
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// 渡されたリストにタイルオブジェクトを追加したものを返す
	/// </summary>
	/// <param name="ret">渡したいListTileObject</param>
	/// <param name="filter">当たり判定を適用するか否か</param>
	/// <returns>渡したリストにTileObjectが追加されたもの</returns>
	public List<PlacementObject> GetPlacementObjectsInside( ref List<PlacementObject> ret, System.Func<StageObject, PlacementObject, bool> filter = null )
	{
		// Appends active placement objects to the caller's list and returns that same list.
		if ( Singleton<StageManager>.IsValid() )
		{
			foreach ( StageObject stageObj in Singleton<StageManager>.I.stageObjects )
			{
				var plcObj = stageObj as PlacementObject;
				if ( null == plcObj )
					continue;
                if ( null == plcObj.gameObject || false == plcObj.gameObject.activeInHierarchy )
                    continue;

				if ( null != filter && !filter( owner, plcObj ) )
					continue;

				if ( IsInside( stageObj ) )
				{
					// 範囲内
					ret.Add( plcObj );
				}
			}
		}

		return ret;
	}

	public List<StageObject> GetTargetableObjectsInside()
	{
		// In a stage the same internal list is cleared and refilled on each call; in a town a new
		// list gathers targetable buildings; with neither manager an empty list is returned.
		// Same-team targets are skipped in both cases.
		if(Singleton<StageManager>.IsValid() ) {
			insideTargetableObject.Clear();
			for( int i = 0; i < Singleton<StageManager>.I.targetableObjects.Count; ++i ) {
				StageObject target = Singleton<StageManager>.I.targetableObjects[i];
				// 同一チームは対象外
				if( owner.TeamID == target.TeamID ) {
					continue;
				}
				if(IsInside(target) ) {
					insideTargetableObject.Add( target );
				}
			}
			return insideTargetableObject;
		} else if( Singleton<TownManager>.IsValid() ) {
			var ret = new List<StageObject>();

			var buildings = new List<StageObject>(Singleton<TownManager>.I.Buildings.ToArray());
			foreach( var target in buildings ) {
				if( !target.IsTargetable ) {
					continue;
				}
				// 同一チームは対象外
				if( owner.TeamID == target.TeamID ) {
					continue;
				}
				if( IsInside( target ) ) {
					ret.Add( target );
				}
			}
			return ret;
		}

		return new List<StageObject>();
	}

	public List<StageObject> GetPlayerCharaInside( System.Func<StageObject, StageObject, bool> filter = null ) {
		List<StageObject> ret = new List<StageObject>(TemporaryCapacityNum);
		// Checks only the characters returned by GetActiveFriends.
		if( Singleton<CharacterManager>.IsValid() ) {
			foreach( Character chara in Singleton<CharacterManager>.I.GetActiveFriends() ) {
				if( null != filter && !filter( owner, chara ) ) {
					continue;
				}

				if( IsInside( chara ) ) {
					ret.Add( chara );
				}
			}
		}

		return ret;
	}
	
	/// <summary>
	/// 使用者自身は対象外にするフィルター(Character限定)
	/// </summary>
	public bool FilterOwner( StageObject owner, StageObject chara ) {
		return chara.gameObject != owner.gameObject;	// 使い手は対象外
	}

	/// <summary>
	/// 敵チームのみ対象にするフィルター
	/// </summary>
	public bool FilterOtherTeamId(StageObject owner, StageObject target) {
		// Negative team ids are neutral and rejected; otherwise only targets on a different team
		// pass.
		if (target.TeamID < 0) {	// 無所属っ……（中立）
			return false;
		}
		return !(owner.TeamID == target.TeamID);	// 相手チームでない
	}

	private void OnUpdateCreateDegree( float value ) {
		// Grows the angle linearly, e.g. endValue 120 at value 0.25 gives 30.
		degree = Mathf.Lerp( 0, endValue, value );
	}

	private void OnCompleteCreateDegree() {
		degree = endValue;
	}

	private void OnUpdateCreateRadius( float value ) {
		// Uses the same endValue as the angle growth, so both share one target value.
		radius = Mathf.Lerp( 0, endValue, value );
	}

	private void OnUpdateErase( float value) {
		// Fades alpha from 1 to 0; OnCompleteErase then destroys the object.
		color.a = Mathf.Lerp(1, 0, value);
	}

	private void OnCompleteErase() {
		Destroy( gameObject );
	}

	public void ResetLastCalcFrameCount()
	{
		lastCalcFrameCount = -1;
	}
}
