/// <summary>
/// ジャストドッジ用コライダー
/// </summary>
public class JustDodgeCollider : UnityEngine.MonoBehaviour {
    public System.Action<UnityEngine.Collider> onTriggerEnter;

    private void OnTriggerEnter(UnityEngine.Collider collider)
    {
        Util.SafeInvoke(this.onTriggerEnter, collider);
    }
}
