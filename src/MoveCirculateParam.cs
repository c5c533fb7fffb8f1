/*
 * Moves its owner around a center point for a limited time by writing TargetRotate, MoveDirection,
 * MoveSpeed and IsMoving on the owner each frame. Awake disables it and StartMove enables it and
 * resets the timer. StopMove runs either when called directly or once the elapsed time passes
 * MoveTime, and it zeroes the owner's speed and clears IsMoving.
 */
using UnityEngine;

/// <summary>
/// 周回移動
/// </summary>
public class MoveCirculateParam : MonoBehaviour
{
    /// <summary>オーナー</summary>
    public Character Owner
    {
        get;
        set;
    }

    /// <summary>移動時間</summary>
    public float MoveTime
    {
        get;
        set;
    }

    /// <summary>移動速度</summary>
    public float MoveSpeed
    {
        get;
        set;
    }

    /// <summary>右回りするかどうか</summary>
    public bool IsRight
    {
        get;
        set;
    }

    /// <summary>回転時補完をするかどうか</summary>
    public bool IsRotationSlerp
    {
        get;
        set;
    }

    /// <summary>周回する半径</summary>
    public float Radius
    {
        get;
        set;
    }

    /// <summary>中心位置</summary>
    public Vector3 CenterPos
    {
        get;
        set;
    }

    /// <summary>自身のターゲットを中心にするかどうか</summary>
    public bool IsTargetPos
    {
        get;
        set;
    }

    /// <summary>経過時間</summary>
    private float elapsedTime;

    /// <summary>
    /// 周回開始
    /// </summary>
    public void StartMove()
    {
        enabled = true;

        elapsedTime = 0f;
    }

    /// <summary>
    /// 移動停止
    /// </summary>
    public void StopMove()
    {
        enabled = false;
        Owner.MoveSpeed = 0f;
        Owner.IsMoving = false;
    }

    public void Awake()
    {
        enabled = false;
    }

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
        // 中心となる位置を決める処理
        Vector3 centerPos = IsTargetPos && Owner.TargetObject != null ? Owner.TargetObject.GetWeakPointTransform().position : CenterPos;

        // 中心方向を決める処理
        Vector3 centerDir = centerPos - Owner.myTransform.position;
        centerDir.y = 0f;

        // 中心方向にオーナーを向かせる処理
        if (IsRotationSlerp)
            Owner.TargetRotate = Quaternion.Slerp(Owner.myTransform.rotation, Util.LookRotation(centerDir), 0.1f);
        else
            Owner.TargetRotate = Quaternion.LookRotation(centerDir);

        // 円状になるように移動させる処理
        Vector3 rotVec = centerPos + (-centerDir.normalized * Radius);
        Vector3 vec = centerDir + rotVec;
        // The sideways part comes from the owner's own right vector, so true and false for IsRight
        // circle in opposite directions.
        if (IsRight)
            Owner.MoveDirection = (Owner.myTransform.right + vec).normalized;
        else
            Owner.MoveDirection = (-Owner.myTransform.right + vec).normalized;

        Owner.MoveSpeed = MoveSpeed;

        // 時間経過で処理を止める
        elapsedTime += TimeManager.I.DeltaTime3D;
        // Time comes from TimeManager's DeltaTime3D. With MoveTime 0, the first frame with a
        // positive delta stops the move.
        if (elapsedTime > MoveTime)
            StopMove();
        else
            Owner.IsMoving = true;
    }
}
