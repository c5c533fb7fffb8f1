/*
 * A shadow clone object that vanishes when something hostile touches it. Setup starts a guarantee
 * window. Update counts that window down and destroys the clone once its owner is dead.
 * OnTriggerEnter ignores contacts during the window, outside the playing stage state, and for a
 * coop puppet owner. Otherwise the clone vanishes on stage geometry, on non-friendly stage
 * objects, and on non-friendly attacks. OnDestroy releases the attached effect. When sync is on
 * and the owner is original, it also broadcasts the crush together with this clone's id.
 */
using UnityEngine;
using System;

public class ShadowClone : MonoBehaviour
{
    public Transform shootTransform;
    public Character owner;
    public EffectController effectController;
    public int id;

    /// <summary>
    /// Seconds left in the guarantee window, counted down with 3D delta time. While this is above
    /// zero, every trigger contact is ignored.
    /// </summary>
    private float m_GuaranteeTimeRemain;
    private float m_GuaranteeTime;


    private void Start()
    {
        shootTransform = transform.FindChild("ShootPos");
    }

    private void Update()
    {
        UpdateGuaranteeTime();

        // The clone lives only as long as its owner. Destroying it here also runs OnDestroy,
        // including its broadcast.
        if (owner.IsDead())
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (IsInGuaranteeTime())
        {
            return;
        }

        if (StageManager.IsValid())
        {
            var currentState = StageManager.I.StateContext.CurrentState;
            if (!(currentState is StageManagerStatePlaying))
            {
                return;
            }
        }

        // Only a non-puppet owner's clone reacts to contacts in coop. The puppet side returns
        // before any vanish.
        if (CoopManager.IsValid()
            && CoopManager.I.IsCoop
            && owner.IsPuppet)
        {
            return;
        }

        // Stage-event triggers are skipped before the Stage-layer check, so they never make the
        // clone vanish.
        if( collider.gameObject.layer == LayerMask.NameToLayer("StageEvent"))
        {
            return;
        }
        if (collider.gameObject.layer == LayerMask.NameToLayer("Stage"))
        {
            Vanish();
            return;
        }

        var stageObj = collider.GetComponent<StageObject>();
        if( stageObj != null )
        {
            var placementObj = stageObj as PlacementObject;
            if (placementObj != null)
            {
                // Placement objects that do not set IsHitShadowClone are ignored. Others fall
                // through to the relationship check.
                if (!placementObj.IsHitShadowClone)
                {
                    return;
                }
            }

            if (owner.IsMatchedRerationShip(stageObj, Relationship.Type.Friend) == false)
            {
                Vanish();
                return;
            }
        }

        var attackCollision = collider.GetComponent<AttackCollision>();
        if( attackCollision != null ) 
        {
            var attacker = attackCollision.Attacker;
            if (attacker != null
                && attacker is PlacementObject)
            {
                var placementObj = attacker as PlacementObject;
                //設置物が影分身を倒すかどうか（trueならば倒せる）
                if (placementObj != null
                    && placementObj.DoesKillShadowClone == false)
                {
                    //倒せない
                    return;
                }
            }

            //自分と味方チームの攻撃以外
            if( owner.IsMatchedRerationShip( attackCollision.Attacker, Relationship.Type.Friend ) == false )
            {
                Vanish();
                return;
            }
        }
    }

    private void Vanish()
    {
        // Plays the death effect at the clone's position before destroying it. OnDestroy then
        // releases effectController.
        Singleton<EffectManager>.I.Create(EffectManager.Effect.Death, this.transform);
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    private void OnDestroy ()
    {
        if( effectController != null ) {
            // Goes through the effect manager when it exists; otherwise the effect's GameObject is
            // destroyed directly.
            if( Singleton<EffectManager>.IsValid() ) {
                Singleton<EffectManager>.I.Destroy( effectController );
            }
            else {
                UnityEngine.Object.Destroy(effectController.gameObject);
            }
            effectController = null;
        }
        if (CoopManager.IsSynchronize
            && owner.IsOriginal)	// 同期が有効(協力プレイ,狩猟クエスト)
        {
            //オリジナルの場合は、影分身を壊したことをパケット通信で他プレイヤーにブロードキャスト
            Coop_Model_ShadowCloneCrush model = new Coop_Model_ShadowCloneCrush();
            model.bodyId = id;
            // Receivers identify the clone by the owner's stage object id together with this id.
            model.dest_object_id = StageManager.I.GetStageObjectId(owner);

            CoopManager.I.SendInGameEventPacketBroadcast(model);
        }
    }

    public void Setup(float guaranteeTime)
    {
        m_GuaranteeTime = guaranteeTime;

        InitGuaranteeTime();
    }

    private void InitGuaranteeTime()
    {
        // A negative guarantee time is clamped to 0, so the clone can be hit at once.
        m_GuaranteeTimeRemain = Mathf.Max(0f, m_GuaranteeTime);
    }

    private void UpdateGuaranteeTime()
    {
        if (TimeManager.IsValid())
        {
            m_GuaranteeTimeRemain -= TimeManager.I.DeltaTime3D;
        }
        else
        {
            // Without a TimeManager the window is cleared immediately.
            m_GuaranteeTimeRemain = 0f;
        }
        
        if (m_GuaranteeTimeRemain < 0f)
        {
            m_GuaranteeTimeRemain = 0f;
        }
    }

    public bool IsInGuaranteeTime()
    {
        return m_GuaranteeTimeRemain > 0f ? true : false;
    }
}
