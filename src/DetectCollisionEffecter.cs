/// <summary>
/// Sits on an object moved by a CharacterController. It spawns an effect where the object hits a
/// near-vertical stage wall, at most once per interval.
/// </summary>
public class DetectCollisionEffecter : UnityEngine.MonoBehaviour {
    private System.Collections.Generic.List<UnityEngine.ControllerColliderHit> m_List = new System.Collections.Generic.List<UnityEngine.ControllerColliderHit>(4);
    private int m_EffectId;
    private float m_Interval;
    private float m_Timer;
    private int m_TargetLayer = 1 << UnityEngine.LayerMask.NameToLayer("Stage");

    public int EffectId { set { this.m_EffectId = value; } }
    public float Interval { set { this.m_Interval = value; } }

    private void Update()
    {
        // Hits that come in during the cooldown build up and are used by the first frame after it
        // ends.
        if (this.m_Timer > 0f) {
            this.m_Timer -= TimeManager.I.DeltaTime3D;
            return;
        }

        if (this.CanEmit()) {
            this.Emit();
        }

        // The list is cleared every frame, so only hits from the latest move count.
        this.m_List.Clear();
    }

    private void Emit()
    {
        this.m_Timer = this.m_Interval;

        UnityEngine.ControllerColliderHit hit = this.m_List[0];

        EffectController effect = EffectManager.I.Create(this.m_EffectId);
        effect.Parent = EffectManager.I.transform;
        effect.LocalPosition = hit.point;
        // The effect faces away from the wall along the hit normal.
        effect.LocalRotation = UnityEngine.Quaternion.LookRotation(hit.normal, UnityEngine.Vector3.up);
        effect.LocalScale = UnityEngine.Vector3.one;
        effect.PlayDefault();
    }

    private bool CanEmit()
    {
        return (
          0 < this.m_EffectId &&
			!Util.Empty(this.m_List) &&
          this.m_Timer <= 0f);
    }

    private void OnControllerColliderHit(UnityEngine.ControllerColliderHit hit)
    {
        // 指定したレイヤ以外は無視
        if (((1 << hit.gameObject.layer) & this.m_TargetLayer) == 0) return;

        // 垂直面
        if (UnityEngine.Mathf.Abs(UnityEngine.Vector3.Dot(hit.normal, UnityEngine.Vector3.up)) > 0.1f) return;

        // 同じ物体に対するヒットで登録済みだったら登録しない
        if (this.m_List.Contains(hit) ||
			this.m_List.Find(delegate(UnityEngine.ControllerColliderHit h){ return h.collider == hit.collider; }) != null) {
            return;
        }

        // ヒット情報を登録
        this.m_List.Add(hit);
    }
}
