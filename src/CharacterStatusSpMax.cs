/*
 * Keeps a player's SP at maximum every frame while the status lasts. When the status ends it puts
 * SP back to the value it had at setup. If statVal1 is set, it also swaps in a status-specific
 * BGM. For the locally controlled character it places a bar effect under the SP gauge that fills
 * as the effect time runs out. Update and the character-change callbacks create or remove that bar
 * as control moves between characters. On destroy it removes the bar, plays an optional finish
 * effect, restores SP and releases the BGM request.
 */
using UnityEngine;
using System;


[Serializable]
public class CharacterStatusSpMax : CharacterStatus {

	protected Player m_player;
	protected GameObject m_uiEffect;
	protected Transform m_uiEffectBar;
	protected StageManager.BgmObject m_bgm;

	protected int m_lastSp;
	/// <summary>
	/// 0 means no finish effect. Setup stores num0 + 1, so num0 = 40 plays effect 41 when the
	/// status ends.
	/// </summary>
	protected int finishEffectId = 0;
	float m_localTimer;

	public override void Setup(Character pOwner, AttackTable.HitData pHit) {
		if (pHit.num0 > 0)
			finishEffectId = pHit.num0 + 1;

		// num0 also serves as the effect shown while the status is active.
		base.Setup(pOwner, pHit, pHit.num0);

		this.statusId = (int)Refer.Status.SpMax;
		m_player = owner as Player;
		// Captured before AddMaxSp raises SP, so OnDestroy can restore it. Non-player owners keep
		// 0 and are never restored.
		m_lastSp = m_player != null ? m_player.Sp : 0;
		m_localTimer = GetEffectTime();

		//作品固有BGMの変更
		if (hit.statVal1 > 0)
		{
			// For example, statVal1 = 3 requests "Music3". The returned handle is kept so
			// OnDestroy releases exactly this request.
			string musicName = string.Concat("Music", hit.statVal1);
			m_bgm = StageManager.I.ChangeBGM(musicName, StageManager.BgmObject.Priority.OtherBuff);
		}

		if(CharacterManager.I.myChara == pOwner) {
			CreateSpEffect();
		}
	}

	void CreateSpEffect() {
		// Clears any existing bar first, so repeated calls never leave two instances under the
		// gauge.
		DestroySpEffect();

		GameObject effect = (GameObject)Instantiate (Resources.Load("UI/Prefabs/UI_StatusSpMax"));
		effect.transform.SetParent(InGameManager.I.InGameUI.myCharaSpBG.transform, false);
		m_uiEffect = effect;
		m_uiEffectBar = m_uiEffect.transform.FindChild("root/effect/bar");

		// The prefab is laid out for a 140-unit-wide gauge. Scaling x by width / 140 stretches it
		// to the real gauge, so width 280 gives scale 2.
		float scale = InGameManager.I.InGameUI.myCharaSpBG.width / 140.0f;
		effect.transform.localScale = new Vector3(scale, 1.0f);
	}

	void DestroySpEffect() {
		if (m_uiEffect) {
			Destroy(m_uiEffect);
			m_uiEffect = null;
		}
	}

	public override void OnCompleteCharaChangeApper () {
		if(CharacterManager.I.myChara == owner) {
			CreateSpEffect ();
		}
	}

	public override void OnCompleteCharaChangeDisapper () {
		DestroySpEffect ();
	}

	protected override void Update() {
		base.Update();

		if(CharacterManager.I.myChara == owner) {
			if(!m_uiEffect) {
				CreateSpEffect();
			}
		} else {
			DestroySpEffect();
		}

		if(m_uiEffectBar) {
			m_localTimer -= owner.DeltaTime3D;

			// The timer counts down from the full effect time, so ratio = 1 - remaining/total.
			// With total 10 and 7.5 remaining, the bar is at 0.25. The clamp holds it at 1 once
			// the timer goes negative.
			float ratio = 1.0f - Mathf.Clamp01(m_localTimer / GetEffectTime());
			m_uiEffectBar.localScale = new Vector3(ratio, 1.0f, 1.0f);
		}

		if (m_player != null) {
			// Called every frame, so SP is topped up again after anything spends it.
			m_player.AddMaxSp ();
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(m_uiEffect) {
			Destroy(m_uiEffect);
			m_uiEffect = null;
		}
		// EffectManager may already be gone during teardown, so validity is checked before
		// creating the finish effect.
		if(EffectManager.IsValid() && finishEffectId > 0) {
			EffectManager.I.Create(finishEffectId, owner.transform);
		}

		if (m_player != null) {
			//バフが終了したら開始時のSpに戻す.
			m_player.Sp = m_lastSp;
		}

		//BGMを戻す
		if (m_bgm != null)
		{
			StageManager.I.ResetBGM(m_bgm);
		}
	}

    public override bool IsBad()
    {
        return false;
    }

    protected override float GetEffectTime()
    {
        return base.GetEffectTime();
    }
}
