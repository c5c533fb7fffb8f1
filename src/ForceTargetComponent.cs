/*
 * Implements a component on a player that makes nearby enemies target that player. Setup collects
 * living enemies within the search radius, skipping bosses when so configured, and applies them
 * through Setup_Impl. When coop sync is on and the owner is the original, it also broadcasts the
 * chosen stage object ids in a packet. Setup_Impl plays the optional voice and effect, adds the
 * owner to each enemy's hate map if it is absent, records the enemies and marks the component
 * valid. With a positive repeat interval, an original or standalone owner re-runs Setup after each
 * interval while the component stays valid. End stops that loop and clears the valid flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ForceTargetComponent : MonoBehaviour
{
    /// <summary>
    /// 有効か
    /// </summary>
    [SerializeField] private bool m_isValid;
    public bool IsValid { get { return m_isValid; } private set { m_isValid = value; } }
    /// <summary>
    /// ボス戦に有効か
    /// </summary>
    [SerializeField] private bool m_isValidForBoss = true;
    /// <summary>
    /// 所有者
    /// </summary>
    [SerializeField] private Player m_owner;
    /// <summary>
    /// エフェクトID
    /// </summary>
    [SerializeField] private int m_effectId = -1;
    /// <summary>
    /// 有効範囲
    /// </summary>
    [SerializeField] private float m_searchRadius;
    /// <summary>
    /// 標的になる事をみんなに教えてくれるNPCくんの名前
    /// </summary>
    [SerializeField] private string m_voiceName = string.Empty;
    /// <summary>
    /// 繰り返し実行の間隔
    /// </summary>
    private float m_repeatSec;
    private float m_repeatTimer;
    /// <summary>
    /// 有効範囲内のキャラ
    /// </summary>
    [SerializeField] private List<Character> m_insideEnemies = new List<Character>();
    private bool m_playVoice = true;

    private Coroutine WaitRepeatCoroutine;

    public void Init(Player owner, PassiveSkill.ForceTargetComponentParam param)
    {
        m_owner = owner;
        m_isValidForBoss = param.isValidForBoss;
        m_effectId = param.effectId;
        m_searchRadius = param.radius;
        m_repeatSec = param.repeatSec;
        m_playVoice = param.playVoice;
        if (m_playVoice)
        {
            // The voice name is resolved once here from the owner's card id; when playVoice is
            // false it stays empty.
            m_voiceName = GetVoiceName(owner.unit.Card.cardId);
        }
    }

    // 標的設定
    public void Setup()
    {
        m_owner.SetupForceTargetComponent();

        // 検索
        List<Character> characters = Singleton<CharacterManager>.I.GetEnemies(false);
        List<int> ids = new List<int>();
        for (int i = 0; i < characters.Count; i++)
        {
            Character c = characters[i];
            // A 360 degree angle means direction is ignored and only distance matters.
            if (IsTargetable(c) && m_owner.IsInsideRadius(c, m_searchRadius, 360f))
            {
                ids.Add(Singleton<StageManager>.I.GetStageObjectId(c));
            }
        }

        // The targets are applied locally first, using the same id list that is broadcast below.
        Setup_Impl(ids);

        if (CoopManager.IsSynchronize && m_owner.IsOriginal)
        {
            var model = new Coop_Model_ForceTargetComponent();
            model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(m_owner);
            model.targetEnemyIds = ids;
            Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
        }

        // 延々と実行の場合
        if (m_owner.IsOriginal || m_owner.IsStandalone)
        {
            if (m_repeatSec > 0f)
            {
                // WaitRepeat calls Setup when it finishes, which starts the next wait, so the
                // repeat runs as a chain of coroutines. The field keeps the latest one so End can
                // stop it.
                WaitRepeatCoroutine = StartCoroutine(WaitRepeat());
            }
        }
    }

    /// <summary>
    /// 繰り返し実行待機
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitRepeat()
    {
        m_repeatTimer = m_repeatSec;
        // The first frame is yielded before the countdown starts.
        yield return null;

        // End during the wait makes IsValid false, which ends the loop without re-running Setup.
        while (IsValid && m_repeatTimer > 0f)
        {
            m_repeatTimer -= Singleton<TimeManager>.I.DeltaTime3D;
            yield return null;
        }

        if (IsValid)
        {
            Setup();
        }
    }

    public void Setup_Impl(List<int> ids)
    {
        // ボイス
        if (Singleton<SoundManager>.IsValid() && m_playVoice)
        {
            // The voice plays on every run, including each repeat.
            Singleton<SoundManager>.I.PlaySplitSE(m_voiceName);
        }
        // エフェクト
        if (0 < m_effectId)
        {
            // An effect id of 0 or less plays no effect.
            m_owner.PlayEffect(m_effectId, m_owner.name);
        }

        // 敵に標的登録
        m_insideEnemies.Clear();
        // The previous target list is replaced on each run, not merged with the new one.
        for (int i = 0; i < ids.Count; i++)
        {
            // Ids are resolved here; an id whose object is gone or is not a Character gives null,
            // and IsTargetable skips it.
            var c = Singleton<StageManager>.I.GetStageObject(ids[i]) as Character;
            if (IsTargetable(c))
            {
                // An enemy that already has the owner in its hate map keeps its existing entry,
                // and no new entry is added.
                if (false == c.ContainsHateMap(this.m_owner))
                {
                    c.HateMap.Add(new Character.HateWrapper(m_owner, new Hate() { Accumulation = 1f, Volatilization = 0f }));
                }

                m_insideEnemies.Add(c);
            }
        }

        // The component becomes valid even when no enemy was found.
        IsValid = true;
    }

    /// <summary>
    /// 人形から可変の囮通知ボイス名を取得
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public static string GetVoiceName(int cardId)
    {
        // Drops the last decimal digit: card id 1234 gives 1230, so all cards sharing that base
        // use one voice.
        var baseCardId = cardId - (cardId % 10);
        return SoundManager.GetSeName(baseCardId) + "_ps132";
    }

    /// <summary>
    /// 標的にできるか
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private bool IsTargetable(Character target)
    {
        if (target == null || target.IsDead())
        {
            return false;
        }
        // Bosses are skipped only when the component is marked invalid for boss fights.
        if (m_isValidForBoss == false && target.IsBossMonster)
        {
            return false;
        }

        return true;
    }
    public bool IsTarget(Character target)
    {
        // Reflects the last Setup_Impl run; End does not clear this list.
        return m_insideEnemies.Contains(target);
    }

    /// <summary>
    /// 標的終了
    /// </summary>
    public void End()
    {
        if (WaitRepeatCoroutine != null)
        {
            StopCoroutine(WaitRepeatCoroutine);
        }
        // Clearing IsValid also makes the WaitRepeat loop end and skip the next Setup.
        IsValid = false;
    }
}
