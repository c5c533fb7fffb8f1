/*
 * Each Update advances the timer by Time.deltaTime and re-reads the subclass targets, so a moving
 * target is followed while the start values stay fixed from OnEnter. Subclasses decide when to
 * leave by reading m_trackingTime.
 */
using UnityEngine;

/// <summary>
/// Base for glides of m_trackingDuration seconds (one unless a subclass sets it): interpolates
/// position, look point and (near, far, FOV) from the values on entry to the subclass targets,
/// shaped by TrackingCurve.
/// </summary>
public abstract class AreaCameraTrackingState : StateBase<UI_AreaCamera>
{
    protected float m_trackingTime;
    protected float m_trackingDuration = 1f;
    /// <summary>
    /// These fields are public so a following state can copy another instance's start snapshot.
    /// </summary>
    public Vector3 m_trackingStartPosition;
    public Vector3 m_trackingStartLook;
    public Vector3 m_trackingStartParam;
    protected Vector3 m_crossOffset;

    protected abstract Vector3 TargetLook { get; }
    protected abstract Vector3 TargetPosition { get; }
    protected abstract Vector3 TargetParam { get; }

    protected AreaCameraTrackingState(UI_AreaCamera owner) : base(owner)
    {
    }

    public override void OnEnter(IState prevState)
    {
        base.OnEnter(prevState);
        m_trackingTime = 0;
        m_trackingStartPosition = owner.transform.position;
        m_trackingStartLook = owner.GetLookGround(owner.transform);
        m_trackingStartParam = new Vector3(owner.camera.nearClipPlane, owner.camera.farClipPlane, owner.camera.fieldOfView);
    }

    public override IState Update()
    {
        m_trackingTime += Time.deltaTime;
        TrackingControl();
        return base.Update();
    }

    private void TrackingControl()
    {
        float t = m_trackingTime / m_trackingDuration;
        // t is not clamped here, but Vector3.Lerp clamps it to 0..1, so past the duration the
        // camera holds at the target.
        t = owner.TrackingCurve.Evaluate(t);

        owner.transform.position = Vector3.Lerp(m_trackingStartPosition, TargetPosition, t);
        Vector3 look = Vector3.Lerp(m_trackingStartLook, TargetLook, t);
        // Vector3.back serves as the up direction, so -Z is up for the camera.
        owner.transform.rotation = Quaternion.LookRotation(look - owner.transform.position, Vector3.back);

        Vector3 param = Vector3.Lerp(m_trackingStartParam, TargetParam, t);
        owner.camera.nearClipPlane = param.x;
        owner.camera.farClipPlane = param.y;
        owner.camera.fieldOfView = param.z;
    }
}
