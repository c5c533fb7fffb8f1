/*
 * Single-finger touch states for the area camera. The idle state lets a leftover glide decay and
 * watches the touches. A second finger switches to the double-touch state, and a held finger that
 * has travelled MoveSwitchValue in total hands over to the move state. The move state drags the
 * camera across the ground, converting screen pixels into world distance. When the finger lifts,
 * it returns to idle and passes along its smoothed last move, so the camera keeps gliding.
 */
using UnityEngine;

public class AreaCameraTouchIdolState : AreaCameraTouchState
{
    private Vector3 m_lastMove;
    private Vector2 m_lastPos;
    private float m_moveVal;

    public AreaCameraTouchIdolState(UI_AreaCamera owner, Vector3 lastMove) : base(owner)
    {
        m_lastMove = lastMove;
    }

    public override void TouchControl()
    {
        base.TouchControl();

        #region // オブジェクト操作が発生した場合
        // While the last UI raycast hit a collider, touches belong to that object. Only the glide
        // decays, and the camera ignores the finger.
        if (UICamera.lastHit.collider != null)
        {
            m_lastMove *= 0.9f;
            Move(m_lastMove);
            return;
        }
        #endregion

        #region // マルチタッチが発生した場合
        if (m_touchCount > 1)
        {
            owner.StateContext.SetState(new AreaCameraDoubleTouchState(owner), true);
            return;
        }
        #endregion

        #region // コントロール可能時の移動
        if (m_touchCount > 0)
        {
            // A zero position means no sample has been taken yet. m_lastPos is not updated
            // afterwards, so each frame adds the finger's current distance from the first sample.
            // For example, a finger resting 10 px away for three frames adds 30.
            if (m_lastPos == Vector2.zero)
            {
                m_lastPos = m_pos1;
            }
            else{
                m_moveVal += (m_lastPos - m_pos1).magnitude;
                if (m_moveVal >= owner.MoveSwitchValue){
                    owner.StateContext.SetState(new AreaCameraTouchMoveState(owner), true);
                    return;
                }
            }
            // A finger held on the screen stops the glide.
            m_lastMove = Vector3.zero;
        }
        else
        {
            // Lifting the finger resets the accumulated distance.
            m_moveVal = 0;
        }
        #endregion

        #region // 滑り移動
        // The glide loses 10% per frame, so a move of 100 becomes 90, then 81.
        m_lastMove *= 0.9f;
        Move(m_lastMove);
        #endregion
    }
}

public class AreaCameraTouchMoveState : AreaCameraTouchState
{
    private Vector2 m_lastPos;
    private Vector3 m_lastMove;

    public AreaCameraTouchMoveState(UI_AreaCamera owner) : base(owner)
    {
    }

    public override void TouchControl()
    {
        base.TouchControl();
        owner.TouchControlTime = Time.time;

        #region // 操作不可能な場合
        // TouchControlTime is stamped even when control is disabled, because the stamp comes
        // before this early return.
        if (!owner.CanUserControl){ return; }
        #endregion

        #region // タッチ終了時
        if (m_touchCount == 0)
        {
            owner.StateContext.SetState(new AreaCameraTouchIdolState(owner, m_lastMove), true);
            return;
        }
        #endregion

        #region // マルチタッチ時
        if(m_touchCount > 1)
        {
            owner.StateContext.SetState(new AreaCameraDoubleTouchState(owner), true);
            return;
        }
        #endregion

        #region // 初回タッチ位置の記録
        // The first frame only records the position, so the first delta is not measured from zero.
        if(m_lastPos == Vector2.zero)
        {
            m_lastPos = m_pos1;
            return;
        }
        #endregion

        #region // 接触面倍率によるXY移動量の計算
        Vector3 hitedPos;
        // conv is the world distance covered by one screen pixel, taken at the depth of the ground
        // point under the screen centre. If there is no ground hit, the frame is skipped without
        // updating m_lastPos.
        if(!owner.ScreenCenterToGround(out hitedPos)){ return; }
        float dist = Vector3.Distance(hitedPos, owner.transform.position);
        Vector3 scrPos = owner.camera.ScreenToWorldPoint(new Vector3(0f, 0f, dist));
        Vector3 additionPos = owner.camera.ScreenToWorldPoint(new Vector3(1f, 0f, dist));
        float conv = Vector3.Distance(scrPos, additionPos);
        #endregion

        #region // 軸ベクトルの計算
        Vector3 camForwardNorm = owner.transform.TransformDirection(Vector3.forward);
        Vector3 camRightNorm = owner.transform.TransformDirection(Vector3.right);
        // Both axes are flattened before normalising, so a drag never changes the camera's z.
        camForwardNorm.z = 0f;
        camRightNorm.z = 0f;
        #endregion

        #region // 移動量の計算
        Vector2 addVector = (m_pos1 - m_lastPos) * conv;
        Vector3 moveVector = addVector.x * camRightNorm.normalized + addVector.y * camForwardNorm.normalized;
        // The vector is negated so the camera moves opposite to the finger.
        moveVector = -moveVector;
        moveVector.z = 0f;
        // The move scale grows with the pitch above MinPitchAngle. At the minimum pitch it is 1;
        // at 30° above with TouchMoveScale 2 it is 1 + 0.5 × 2 = 2.
        float pitch = 1f + Mathf.Sin((owner.PitchAngleOnPoint(hitedPos) - owner.MinPitchAngle) * Mathf.Deg2Rad) * owner.TouchMoveScale;
        moveVector *= pitch;
        MoveUnclamped(moveVector);
        #endregion

        #region // データ更新
        m_lastPos = m_pos1;
        // This running average is handed to the idle state to drive the glide after release.
        m_lastMove = (m_lastMove + moveVector) / 2f;
        #endregion
    }
}
