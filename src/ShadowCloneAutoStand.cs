/*
 * A stand that attacks automatically whenever its owner has a target that is not a placement
 * object. Each Update first calls UpdateAutoAttack and then runs the base update. UpdateAutoAttack
 * starts PlayAttack when the stand is idle and a target exists, and otherwise resets the stand's
 * rotation. PlayAttack aims the stand and both bullets at the target's weak point, unless an
 * accumulation special action asks to keep rotation. It also ties the bullets' burst transform to
 * the stand. The orb-invalidity check is disabled, and the combo state follows auto-attack
 * validity.
 */
using UnityEngine;

public class ShadowCloneAutoStand : ShadowCloneOrbStand
{
    protected Vector3 targetPos;

    public override void Setup(int id, Character owner, int effectId, int finishEffectId, AttackTable.HitData hit)
    {
        base.Setup(id, owner, effectId, finishEffectId, hit);
    }

    protected void LookAtTarget()
    {
        if (standEffectController != null && owner.TargetObject != null)
        {
            Vector3 pos = owner.TargetObject.GetWeakPointPosition(owner);
            standEffectController.myTransform.LookAt(pos);

            // Cached so the bullets created by base.PlayAttack can be aimed at the same point.
            targetPos = pos;
        }
    }
    public override void PlayAttack( CharacterStateAction.SKILL_TYPE skillType = CharacterStateAction.SKILL_TYPE.NONE )
    {
        if (!IsValidAutoAttack())
        {
            return;
        }

        // アルマのみ射撃回転維持
        bool lockRotation = false;
        SpecialAction action = owner.GetSpecialAction(Refer.SpecialActionType.AccumulationSkillLoop);
        if (action != null && action.IsResetRotationForAlma())
        {
            lockRotation = true;
        }

        // 回転しない場所がなるべく少なく初期値に戻す
        if (lockRotation)
        {
            // With the rotation lock, the stand returns to identity and the bullets keep their own
            // orientation.
            ResetRotation();
        }
        else
        {
            LookAtTarget();
        }

        base.PlayAttack(skillType);

        if (bulletControllerOne != null)
        {
            if (!lockRotation)
            {
                bulletControllerOne.myTransform.LookAt(targetPos);
            }

            // Bursts are placed relative to the stand's transform and local position.
            bulletControllerOne.burstTransformParent = standEffectController.myTransform;
            bulletControllerOne.burstTransformPosition = standEffectController.transform.localPosition;
        }
        if (bulletControllerTwo != null)
        {
            if (!lockRotation)
            {
                bulletControllerTwo.myTransform.LookAt(targetPos);
            }

            bulletControllerTwo.burstTransformParent = standEffectController.myTransform;
            bulletControllerTwo.burstTransformPosition = standEffectController.transform.localPosition;
        }
    }
    override protected void Update()
    {
        UpdateAutoAttack();

        base.Update();
    }

    virtual protected void UpdateAutoAttack()
    {
        //攻撃中じゃない
        if (attackFlag == false)
        {
            // A placement-object target never starts an auto attack; the stand's rotation is reset
            // instead.
            if (owner.TargetObject != null && !(owner.TargetObject is PlacementObject))
            {
                PlayAttack(CharacterStateAction.SKILL_TYPE.NONE);
            }
            else if (standEffectController != null && owner != null)
            {
                standEffectController.myTransform.localRotation = Quaternion.identity;
            }
        }
    }

    override protected bool IsInValidOrbAttack()
    {
        return false;
    }

    override protected bool IsNowCombo()
    {
        return IsValidAutoAttack();
    }

    virtual protected bool IsValidAutoAttack()
    {
        // Auto attack is invalid during a cannon warp, with no target or a placement-object
        // target, or while a player owner is returning.
        if (this.isCannonWarp)
        {
            return false;
        }
        
        if (owner.TargetObject == null || (owner.TargetObject is PlacementObject))
        {
            return false;
        }

        Player p = owner as Player;
        if (p != null && p.IsReturning == true)
        {//帰還中はスキルも通常攻撃も使用することができない
            return false;
        }

        return true;
    }

    override protected void RemoveStand()
    {
        // Removing the stand clears the owner's auto-stand status.
        owner.RemoveStatus(Refer.Status.ShadowCloneAutoStand);
    }
    private void ResetRotation()
    {
        if (standEffectController != null)
        {
            standEffectController.myTransform.localRotation = Quaternion.identity;
        }
    }
}
