/*
 * Camera states that glide the area camera toward an NPC and back again. When the current location
 * has an NPC, AreaCameraTargetTrackingState glides to that NPC's camera transform for one second.
 * AreaCameraTargetState then pins the camera there every frame. Both states watch the area place
 * and the current location, and they restart tracking when the location's NPC changes. Leaving the
 * Location, Friend and Deck places hands control to AreaCameraMoveBackState, which glides back to
 * the pose saved in an AreaCameraMoveBackContext and then switches to the idle touch state.
 * AreaCameraMoveToState glides to any given transform over a given duration.
 */
using UnityEngine;

public class AreaCameraMoveBackState : AreaCameraTrackingState
{
	private readonly Vector3 m_targetPosition;
	private readonly Vector3 m_targetLook;
	private readonly Vector3 m_targetParam;
	private readonly UI_AreaObject m_target;

	public AreaCameraMoveBackState(UI_AreaCamera owner, UI_AreaObject target, Vector3 pos, Vector3 look, Vector3 param) : base(owner)
	{
		m_target = target;
		m_targetPosition = pos;
		m_targetLook = look;
		m_targetParam = param;
	}



	protected override Vector3 TargetPosition
	{
		get { return m_targetPosition; }
	}

	protected override Vector3 TargetLook
	{
		get { return m_targetLook; }
	}

	protected override Vector3 TargetParam
	{
		get { return m_targetParam; }
	}

	public override IState Update()
	{
		// This check runs before base.Update adds this frame's delta, so the glide lasts just over
		// one second. On the frame the check passes, the idle touch state is requested with no
		// leftover glide, and no further interpolation runs.
		float t = m_trackingTime / 1f;
		if (t > 1f)
		{
			owner.StateContext.SetState(new AreaCameraTouchIdolState(owner, Vector3.zero), true);
			return this;
		}
		return base.Update();
	}
}
public class AreaCameraMoveToState : AreaCameraTrackingState
{
    private readonly Transform m_trans;

    /// <summary>
    /// The duration replaces the base's one-second default, and Update divides the elapsed time by
    /// it.
    /// </summary>
    public AreaCameraMoveToState(UI_AreaCamera owner, Transform trans, float duration) : base(owner)
    {
        m_trans = trans;
        m_trackingDuration = duration;
    }

    protected override Vector3 TargetLook
    {
        get { return owner.GetLookGround(m_trans); }
    }

    protected override Vector3 TargetPosition
    {
        get { return m_trans.position; }
    }

    /// <summary>
    /// localScale carries the lens values as TrackingControl unpacks them: x is the near clip, y
    /// the far clip and z the field of view.
    /// </summary>
    protected override Vector3 TargetParam
    {
        get { return m_trans.localScale; }
    }

    public override IState Update()
    {
        // The camera moves first, and then the idle state is returned directly instead of through
        // SetState. This happens once the elapsed time reaches the duration, for example after 0.5
        // s of a 0.5 s move.
        base.Update();
        float t = m_trackingTime / m_trackingDuration;
        if (t >= 1f)
        {
            IState state = new AreaCameraTouchIdolState(owner, Vector3.zero);
            return state;
        }
        else
        {
            return this;
        }
    }
}

public class AreaCameraTargetState : AreaCameraTrackingState
{
	private readonly UI_AreaObject m_target;
    private int m_currentLocationId;
	private AreaCameraMoveBackContext m_moveBack;
	
	public AreaCameraTargetState(UI_AreaCamera owner, UI_AreaObject target, AreaCameraMoveBackContext moveBack) : base(owner){
		m_target = target;
		m_moveBack = moveBack;
	}
	
	/// <summary>
	/// Update never calls base.Update, so the camera is never interpolated toward these zero
	/// targets. It is placed directly from the target instead.
	/// </summary>
	protected override Vector3 TargetLook{
		get { return Vector3.zero; }
	}
	
	protected override Vector3 TargetPosition{
		get { return Vector3.zero; }
	}

	protected override Vector3 TargetParam{
		get { return Vector3.zero; }
	}
	
	/// <summary>
	/// base.OnEnter is not called here. The start snapshot is copied from a preceding tracking
	/// state so it survives the handover; otherwise it keeps its default values.
	/// </summary>
	public override void OnEnter(IState prev)
	{
		m_trackingTime = 0;
		var tracking = prev as AreaCameraTrackingState;
		if (tracking != null){
			m_trackingStartPosition = tracking.m_trackingStartPosition;
			m_trackingStartLook = tracking.m_trackingStartLook;
			m_trackingStartParam = tracking.m_trackingStartParam;
		}

        // 現在のロケーション情報を保存
        m_currentLocationId = GlobalDataManager.I.m_CurrentLocation.locationId;

		// The target stays highlighted while the camera sits on it, and OnExit clears the
		// highlight.
		if (m_target != null) {
			m_target.SetSelect(true);
		}
	}

	public override void OnExit(IState next_state)
	{
		base.OnExit(next_state);
		if (m_target != null) {
			m_target.SetSelect(false);
		}

	}

	public override IState Update(){
		// Any place other than Location, Friend or Deck sends the camera back to the pose carried
		// in m_moveBack, which was captured when the tracking chain began.
		if (owner.Area.CurrentPlace != UI_Area.Place.Location 
		    && owner.Area.CurrentPlace != UI_Area.Place.Friend 
		    && owner.Area.CurrentPlace != UI_Area.Place.Deck 
		   ) {
			owner.StateContext.SetState(new AreaCameraMoveBackState(owner, m_target, m_moveBack.position, m_moveBack.look, m_moveBack.param), true);
			return this;
		}

        // 移動先が変化したら操作可能なキャラを変更する
        var current = GlobalDataManager.I.m_CurrentLocation;
        // A location with no NPC entry yields null, and this counts as a change while a target is
        // held. Restarting tracking with the same m_moveBack keeps the original return pose.
        if (current != null && m_currentLocationId != current.locationId)
        {
            // 次の操作可能キャラ
            UI_AreaObject next_obj = null;
            owner.Area.LocationNpcs.TryGetValue(current.locationId, out next_obj);

            if (m_target != next_obj)
            {
                // 操作可能なキャラが変更されたら移動する
                owner.StateContext.SetState(new AreaCameraTargetTrackingState(owner, m_moveBack), true);
                return this;
            }
            else
            {
                // The same NPC stands at the new location, so only the id is remembered and the
                // lookup is not repeated next frame.
                m_currentLocationId = current.locationId;
            }
        }

		if (m_target == null){
			return this;
		}
		
		// The camera is pinned to the target each frame with no easing, so a moving target is
		// followed exactly.
		var endtf = m_target.GetCameraTransform();
		owner.transform.position = endtf.position;
		owner.transform.rotation = endtf.rotation;
		var param = endtf.localScale;
		owner.camera.nearClipPlane = param.x;
		owner.camera.farClipPlane = param.y;
		owner.camera.fieldOfView = param.z;
		return this;
	}
}


public class AreaCameraTargetTrackingState : AreaCameraTrackingState
{
	private UI_AreaObject m_target;

    private int m_currentLocationId;
	private AreaCameraMoveBackContext m_moveBack;
	
	public AreaCameraTargetTrackingState(UI_AreaCamera owner) : this(owner, null){}
	
	public AreaCameraTargetTrackingState(UI_AreaCamera owner, AreaCameraMoveBackContext moveBack) : base(owner){
		m_moveBack = moveBack;
	}
	
	/// <summary>
	/// These getters dereference m_target. Update returns before base.Update while m_target is
	/// null, so the getters are only read when a target is present.
	/// </summary>
	protected override Vector3 TargetPosition{
		get { return m_target.GetCameraTransform().position; }
	}
	
	protected override Vector3 TargetLook{
		get { return owner.GetLookGround(m_target.GetCameraTransform()); }
    }

    protected override Vector3 TargetParam{
		get{ return m_target.GetCameraTransform().localScale; }
	}

	public override void OnEnter(IState prevState)
	{
		base.OnEnter(prevState);
        // TryGetValue leaves m_target null when the location has no NPC entry.
        LocationModel.Param param = GlobalDataManager.I.m_CurrentLocation;
		owner.Area.LocationNpcs.TryGetValue(param.locationId, out m_target);
        m_currentLocationId = param.locationId;
        // Only the first tracking state of a chain builds the return pose, using the snapshot
        // base.OnEnter has just taken. States created on a location change receive the existing
        // pose instead.
        if (m_moveBack == null) {
			m_moveBack = new AreaCameraMoveBackContext {
				position = m_trackingStartPosition,
				look = m_trackingStartLook,
				param = m_trackingStartParam
			};
		}
	}

	public override IState Update()
    {
        // 行き先からいなくなったら MoveBackState へ遷移
        if (owner.Area.CurrentPlace != UI_Area.Place.Location
            && owner.Area.CurrentPlace != UI_Area.Place.Friend
            && owner.Area.CurrentPlace != UI_Area.Place.Deck
            )
        {
            owner.StateContext.SetState(new AreaCameraMoveBackState(owner, m_target, m_moveBack.position, m_moveBack.look, m_moveBack.param), true);
            return this;
        }

        // 移動先が変化したら操作可能なキャラを変更する
        var current = GlobalDataManager.I.m_CurrentLocation;
        if (current != null && m_currentLocationId != current.locationId)
        {
            // 次の操作可能キャラ
            UI_AreaObject next_obj = null;
            owner.Area.LocationNpcs.TryGetValue(current.locationId, out next_obj);

            if (m_target != next_obj)
            {
                // 操作可能なキャラが変更されたら移動する
                owner.StateContext.SetState(new AreaCameraTargetTrackingState(owner, m_moveBack), true);
                return this;
            }
            else
            {
                m_currentLocationId = current.locationId;
            }
        }

		// This check runs before base.Update advances the timer. After one second of gliding,
		// AreaCameraTargetState takes over and holds the pose. The divisor 1f matches the base's
		// default duration.
		if (m_trackingTime / 1f >= 1f) {
			owner.StateContext.SetState(new AreaCameraTargetState(owner, m_target, m_moveBack), true);
			return this;
		}

		// With no target, the state waits. base.Update is skipped, so the timer stays at zero
		// until a location change brings a target.
		if (m_target == null){
			return this;
		}

        return base.Update();
    }
}
