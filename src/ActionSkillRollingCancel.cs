/// <summary>
/// Holds the state for cancelling a skill with a roll: an active flag, the action to switch to, and
/// an effect to play. Init resets it to inactive, id -1, an empty effect and the Avoid type.
/// SetChangeActionInfo switches the type to PlayActionSkill. SetCancelEffectInfo keeps the current
/// effect when the new id is 0 or less. PlayEffect creates the effect only when it has a positive
/// id and an owner transform.
/// </summary>
public class ActionSkillRollingCancel
{
	public enum ActionAfterSkillCancelType {
		Avoid = 0,
		PlayActionSkill,
	}
	public bool isActive;
	public int changeActionId {get; private set;}

	//回避キャンセル後のアクション
	private ActionAfterSkillCancelType m_actionAfterSkillCancelType;
	//当たったときのエフェクトの情報
	private EffectGeneralModel.Param m_cancelEffectInfo;
	public ActionSkillRollingCancel()
	{
		//各々の初期値
		Init();
	}
	public void Init()
	{
		isActive = false;
		changeActionId = -1;
		m_cancelEffectInfo = new EffectGeneralModel.Param();
		m_actionAfterSkillCancelType = ActionAfterSkillCancelType.Avoid;
	}
	public void SetCancelEffectInfo(EffectGeneralModel.Param _effectInfo)
	{
		//もし、IDが設定されていたら
		if(_effectInfo.effectId > 0) {
			m_cancelEffectInfo = _effectInfo;
		}
	}
	public void PlayEffect()
	{
		if(m_cancelEffectInfo.effectId > 0 && m_cancelEffectInfo.ownerTransform != null) {
			Singleton<EffectManager>.I.Create(m_cancelEffectInfo);
		}
	}
	/// <summary>
	/// 変更先のアクションIDをセットする
	/// </summary>
	public void SetChangeActionInfo(int _changeActionId)
	{
		//どういった状態にするかを指定する
		m_actionAfterSkillCancelType = ActionAfterSkillCancelType.PlayActionSkill;
		changeActionId = _changeActionId;
	}
	/// <summary>
	/// 回避キャンセル後のアクションを取得する
	/// </summary>
	public ActionAfterSkillCancelType GetCancelAfterType()
	{
		return m_actionAfterSkillCancelType;
	}
}
