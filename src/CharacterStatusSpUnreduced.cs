/*
 * A buff whose UI reuses the SP-max bar prefab under the SP gauge, shown only for the locally
 * controlled character. Here the bar shows the player's missing SP rather than elapsed time. Setup
 * records the player and creates the bar when the owner is the local character. Update creates or
 * removes the bar each frame as control changes, and OnDestroy removes it. Duration is hit.Num1 in
 * hundredths; no hit, or Num1 of -1, falls back to the default time.
 */
using UnityEngine;

public class CharacterStatusSpUnreduced : CharacterStatus
{
    Player m_player;
	float m_effectTime;
    GameObject m_uiEffect;
    Transform m_uiEffectBar;

    public override void Setup(Character pOwner, AttackTable.HitData pHit) {
        base.Setup(pOwner, pHit, pHit.num0);
        this.m_player = pOwner as Player;
        this.statusId = (int)Refer.Status.SpUnreduce;
		this.m_effectTime = GetEffectTime ();

        if (CharacterManager.IsValid() && CharacterManager.I.myChara == pOwner) {
            CreateSpEffect();
        }
    }

    void CreateSpEffect()
    {
        // An existing bar is kept, so calling this every frame never rebuilds it.
        if (this.m_uiEffect != null)
            return;

        GameObject effect = (GameObject)Instantiate(Resources.Load("UI/Prefabs/UI_StatusSpMax"));
        effect.transform.SetParent(InGameManager.I.InGameUI.myCharaSpBG.transform, false);
        this.m_uiEffect = effect;
        this.m_uiEffectBar = this.m_uiEffect.transform.FindChild("root/effect/bar");

        // The prefab is laid out for a 140-unit gauge, so width 210 gives an x scale of 1.5.
        float scale = InGameManager.I.InGameUI.myCharaSpBG.width / 140.0f;
        effect.transform.localScale = new Vector3(scale, 1.0f);
    }

    void DestroySpEffect()
    {
        if (this.m_uiEffect != null)
        {
            Destroy(this.m_uiEffect);
            this.m_uiEffect = null;
        }
    }

    public override void OnCompleteCharaChangeApper()
    {
        if (CharacterManager.I.myChara == this.owner)
        {
            CreateSpEffect();
        }
    }

    public override void OnCompleteCharaChangeDisapper()
    {
        DestroySpEffect();
    }

    protected override void Update()
    {
        base.Update();

        if (CharacterManager.I.myChara == this.owner)
        {
            if (this.m_uiEffect == null)
            {
                CreateSpEffect();
            }
        }
        else
        {
            DestroySpEffect();
        }

        UpdateUIEffectBar();
    }

    /// <summary>
    /// UIバーの更新
    /// </summary>
    void UpdateUIEffectBar()
    {
        // Non-player owners have no SP rate, so the bar is never resized for them.
        if (this.m_uiEffectBar == null || this.m_player == null)
            return;

        // SpRate 0.3 gives a bar of 0.7; full SP gives 0.
        float ratio = Mathf.Clamp01(1f - this.m_player.SpRate);

        this.m_uiEffectBar.localScale = new Vector3(ratio, 1.0f, 1.0f);
    }

    protected override void OnDestroy()
    {
        DestroySpEffect();

        base.OnDestroy();
    }

    public override bool IsBad()
    {
        return false;
    }

    protected override float GetEffectTime()
    {
        if (this.hit == null || this.hit.Num1 == -1f)
        {
            return (GetDefaultTime());
        }

        // For example, Num1 = 1500 gives 15.
        return hit.Num1 / 100f;
    }
}
