/*
 * Watches chosen statuses on a target character and holds their removal until later.
 * HoldTargetStatus records a status only while it is watched. ApplyAll removes the held statuses
 * from the target, and SetTargetStatus does the same for one status when its watch is turned off.
 * The holder's effect plays on the target when any removal succeeds. SetTarget must come before
 * any removal, because ApplyRemoveStatus reads m_Target. Clear drops the held statuses, the
 * watches and the effect id.
 */
namespace InGame
{
	public class TemporaryStatusHolder
	{
		private Character m_Target;
		/// <summary>
		/// Indexed by the status value cast to int, so only values 0 to 278 fit.
		/// </summary>
		private bool[] m_IsObservationTarget = new bool[279]; // 監視対象のステータス
		private System.Collections.Generic.List<Refer.Status> m_StatusList = new System.Collections.Generic.List<Refer.Status>(); // 保持しているステータス
		/// <summary>
		/// -1 means no effect. OverwriteEffectId ignores ids of 0 or less, so only Clear brings it
		/// back to -1.
		/// </summary>
		private int m_EffectId = -1; //エフェクトのID
		public TemporaryStatusHolder()
		{}

		public void SetTarget(Character target)
		{
			m_Target = target;
		}
		public void OverwriteEffectId(int effectId)
		{
			if(effectId > 0) {
				m_EffectId = effectId;
			}
		}
		/// <summary>
		/// ターゲットのステータスを上書きする
		/// </summary>
		public void SetTargetStatus(Refer.Status status, bool enabled)
		{
			// 監視対象を通知
			if(m_IsObservationTarget[(int)status] == enabled) {
				// Setting the value a status already has does nothing, so re-enabling a watch or
				// disabling an unwatched status has no effect.
				return;
			}
			m_IsObservationTarget[(int)status] = enabled;

			// 監視対象が解除されていない || 保持されていない
			if(enabled == true || !Contains(status)) {
				// Only turning off the watch on a status that is already held goes on to remove it
				// from the target.
				return;
			}

			if(ApplyRemoveStatus(status)) {
				//解除を通知されたステータスが解除された際の保持を行っていれば
				//エフェクトを再生する。
				PlayEffect(m_EffectId);
			}
		}
		/// <summary>
		/// 何かを監視対象にしていたらtrueを返す
		/// </summary>
		public bool IsActive()
		{
			// True while any status is held or any watch is on, even when nothing is held.
			return m_StatusList.Count > 0 || System.Linq.Enumerable.Any(m_IsObservationTarget, b => b);
		}
		/// <summary>
		/// 解除したステータスを保持する
		/// </summary>
		public bool HoldTargetStatus(Refer.Status status)
		{
			// 保持対象ではないステータス
			if(!m_IsObservationTarget[(int)status]) {
				return false;
			}
			// Duplicates are kept out, so each status appears in the list at most once.
			if(!Contains(status)) {
				m_StatusList.Add(status);
			}
			return true;
		}
		/// <summary>
		/// 保持しているステータスをすべて解除する
		/// </summary>
		public void ApplyAll()
		{
			bool isPlayEffect = false;
			// Walks backwards because ApplyRemoveStatus deletes entries from the list during the
			// loop.
			for(int ii = m_StatusList.Count - 1; ii >= 0; ii--) {
				// 適用の解除に成功ならtrueが立つ。
				isPlayEffect |= ApplyRemoveStatus(m_StatusList[ii]);
			}

			if(isPlayEffect) {
				PlayEffect(m_EffectId);
			}
		}
		public void Clear()
		{
			// すべてのステータスを空に
			m_StatusList.Clear();
			// 監視対象をクリア
			for(int ii = 0; ii < m_IsObservationTarget.Length; ii++) {
				m_IsObservationTarget[ii] = false;
			}
			//終了時にはクリアしておく
			m_EffectId = -1;
		}

		private bool ApplyRemoveStatus(Refer.Status status)
		{
			// 該当するステータスが見つからない
			if(m_Target.GetStatus(status) == null) {
				// A held status the target no longer has stays in the list and does not count as
				// removed.
				return false;
			}
			m_Target.RemoveStatus(status);
			Remove(status);

			return true;
		}
		private bool Contains(Refer.Status status)
		{
			for(int ii = 0; ii < m_StatusList.Count; ii++) {
				if(m_StatusList[ii] == status) {
					return true;
				}
			}
			return false;
		}
		private bool Remove(Refer.Status status)
		{
			return 0 < m_StatusList.RemoveAll(s => s == status);
		}
		private void PlayEffect(int effectId)
		{
			// Ids of 0 or less, including the initial -1, play nothing.
			if(effectId <= 0) {
				return;
			}
			Singleton<EffectManager>.I.Create(effectId, m_Target.myTransform);
		}
	}
}
