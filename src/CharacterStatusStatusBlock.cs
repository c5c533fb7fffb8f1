/*
 * A buff that makes the owner immune to specific statuses, each for its own time. Setup records
 * num0 mapped to num1 seconds and sets the status timer to the longest entry. UpdateTimer lowers
 * every entry each frame. IsBlockedStatus reports whether a status still has time left.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterStatusStatusBlock : CharacterStatus
{
    Dictionary<int, float> m_blockStatus = new Dictionary<int, float>();
    int[] m_keys;

    public override void Setup(Character pOwner, AttackTable.HitData pHit)
    {
        // A repeated status id overwrites its earlier time.
        this.m_blockStatus[pHit.num0] = (float)pHit.num1;
        // A key snapshot lets UpdateTimer write values without changing the dictionary while
        // enumerating it.
        this.m_keys = this.m_blockStatus.Keys.ToArray();

        base.Setup(pOwner, pHit, 0);
        this.statusId = (int)Refer.Status.StatusBlock;

        float maxTime = 0;
        foreach (float t in this.m_blockStatus.Values)
        {
            maxTime = Mathf.Max(maxTime, t);
        }
        // Entries of 5 and 8 give a timer of 8.
        this.timer = maxTime;
    }

    protected override void UpdateTimer()
    {
        base.UpdateTimer();

        float dt = this.owner.DeltaTime3D;
        for (int i = 0; i < this.m_keys.Length; ++i)
        {
            int key = this.m_keys[i];
            this.m_blockStatus[key] -= dt;
        }
    }

    public bool IsBlockedStatus(Refer.Status st)
    {
        // Unknown ids return false, and expired entries go negative and return false.
        return this.m_blockStatus.ContainsKey((int)st) && this.m_blockStatus[(int)st] > 0;
    }

    public void OnBarriered()
    {
        
    }

    protected override float GetEffectTime()
    {
        return base.GetEffectTime();
    }

    public override bool IsCancel()
    {
        return false;
    }

    public override bool IsBad()
    {
        return false;
    }
}
