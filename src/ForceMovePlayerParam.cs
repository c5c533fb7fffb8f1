/*
 * Each frame, pulls characters that stand inside a circle or sector around a center transform
 * toward that center. Update uses the enemy list when the owner's IsUsing is set and the friend
 * list otherwise. It keeps the characters that pass FilterMonster or FilterPlayer, both of which
 * end in FilterCommon and then IsInside, and slides each one horizontally with
 * CharacterController.SimpleMove. Awake disables the component, so nothing moves until it is
 * enabled, and Owner must be assigned first because Update reads it unchecked.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 選ばれたプレイヤーの強制移動パラメータ
/// </summary>
public class ForceMovePlayerParam : MonoBehaviour
{
    /// <summary>オーナー</summary>
    public Monster Owner { get; set; }

    /// <summary>キー</summary>
    [SerializeField]
    private int _key;

    /// <summary>キー</summary>
    public int Key
    {
        get { return _key; }
        set { _key = value; }
    }

    /// <summary>移動速度</summary>
    [SerializeField]
    private float _moveSpeed;

    /// <summary>移動速度</summary>
    public float MoveSpeed
    {
        get { return _moveSpeed; }
        set { _moveSpeed = value; }
    }

    /// <summary>範囲</summary>
    [SerializeField]
    private float _radius;

    /// <summary>範囲</summary>
    public float Radius
    {
        get { return _radius; }
        set { _radius = value; }
    }

    /// <summary>範囲角度</summary>
    [SerializeField]
    private float _degree = 360f;

    /// <summary>範囲角度</summary>
    public float Degree
    {
        get { return _degree; }
        set { _degree = value; }
    }

    /// <summary>中心位置</summary>
    [SerializeField]
    private Transform _centerTransform;

    /// <summary>中心位置</summary>
    public Transform CenterTransform
    {
        get { return _centerTransform; }

        set
        {
            _centerTransform = value;
        }
    }

    /// <summary>停止距離</summary>
    [SerializeField]
    private float _stopDistance;

    /// <summary>停止距離</summary>
    public float StopDistance
    {
        get { return _stopDistance; }
        set { _stopDistance = value; }
    }

    public void Awake()
    {
        enabled = false;
    }

    public void Update()
    {
        // Without a center there is nothing to measure against, so the frame is skipped; IsInside
        // also relies on this check having passed.
        if (_centerTransform == null)
            return;

        List<Character> sockList;
        if (Owner.IsUsing)
            sockList = CharacterManager.I.GetEnemies().FindAll(c => FilterMonster(c));
        else
            sockList = CharacterManager.I.GetFriends().FindAll(c => FilterPlayer(c));

        for (int i = 0; i < sockList.Count; ++i)
        {
            Character chara = sockList[i];
            Vector3 direction = _centerTransform.position - chara.myTransform.position;
            // Dropping y keeps the pull horizontal, so height differences neither lift the
            // character nor count toward the stop distance.
            direction.y = 0f;

            // 停止距離以下なら動かさない
            if (StopDistance <= 0f || StopDistance * StopDistance < direction.sqrMagnitude)
                chara.characterController.SimpleMove(direction.normalized * _moveSpeed);
        }

    }

    /// <summary>
    /// Rejects characters that are inactive, dead, ghosts or not pushable, and those without an
    /// enabled CharacterController, which SimpleMove needs. The range test runs last.
    /// </summary>
    private bool FilterCommon(Character chara)
    {
        if (!chara.gameObject.activeInHierarchy)
            return false;

        if (chara.IsDead())
            return false;

        if (chara.characterController == null)
            return false;

        if (!chara.characterController.enabled)
            return false;

        if (!chara.IsEnablePush())
            return false;

        if (chara.IsGhost)
            return false;

        if (!IsInside(chara))
            return false;

        return true;
    }

    private bool FilterPlayer(Character chara)
    {
        Player player = chara as Player;

        // 出現終了、帰還開始しているなら無視
        if (player != null)
        {
            if (player.IsAppearing || player.IsReturning)
                return false;
        }

        if (!FilterCommon(chara))
            return false;

        return true;
    }

    private bool FilterMonster(Character chara)
    {
        if (!chara.IsAttractEnabled)
            return false;

        if (!chara.IsHitMode())
            return false;

        if (!FilterCommon(chara))
            return false;

        return true;
    }
  
    /// <summary>
    /// Distance is measured on the XZ plane to the character's weak point and widened by its
    /// radius, so Radius 3 and weak radius 0.5 accept a point 3.4 away. Degree 360 or more accepts
    /// any direction; Degree 90 accepts up to 45° either side of the center's forward.
    /// </summary>
    private bool IsInside(Character chara)
    {
        Vector3 toPosition = chara.GetWeakPointTransform().position - _centerTransform.position;
        toPosition.y = 0f;

        // 距離
        float rr = Radius + chara.GetWeakPointRadius();
        if (toPosition.sqrMagnitude < rr * rr)
        {
            if (360f <= _degree)
                return true;

            // 角度
            float cos = Vector3.Dot(_centerTransform.forward, toPosition.normalized);
            return Mathf.Cos(Mathf.Deg2Rad * _degree * 0.5f) < cos;
        }

        return false;
    }
}
