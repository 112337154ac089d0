/*
 * A homing fireball. After the cast time, Sing takes a ball from the object pool at the caster. It
 * aims the ball at the follow's target, or at the caster's "forward" child, sets isTake and enters
 * recovery. TakeEffect runs every frame outside the switch. With a target, the ball re-aims and
 * advances until it is within 1 unit, then deals damage and returns to the pool. With no target,
 * it flies straight until 1.3 seconds after the cast ends.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 火球
/// </summary>
public class Fireball : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject fireObj;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
        }

        TakeEffect();
    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            fireObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "xiaohuoqiu");
            fireObj.transform.position = myAI.body.position;

            AIBase target = InteractionManager.Inst.follow.targetAI;
            if (target != null)
            {
                fireObj.transform.LookAt(target.transform.position);
            }
            else
            {
                // With no target, the ball faces the caster's "forward" child and keeps that
                // heading in flight.
                fireObj.transform.LookAt(myAI.transform.Find("forward"));
            }

            isTake = true;
            skillState = skillStateEnum.FHR;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }

        // The target is re-read every frame rather than stored, so switching targets mid-flight
        // redirects the ball.
        AIBase target = InteractionManager.Inst.follow.targetAI;
        bool isTakeDone = false;
        // A fixed distance per frame; at 60 frames per second this is 18 units per second.
        float step = 0.3f;

        if (target == null) 
        {
            // Without a target the ball is recycled once 1.3 seconds have passed since startTime +
            // plan.
            if (Time.time - startTime - plan > 1.3f)
            {
                isTakeDone = true;
            }
            else
            {
                fireObj.transform.Translate(fireObj.transform.forward * step, Space.World);
            }
        }
        else if (Vector3.Distance(target.transform.position, fireObj.transform.position) < 1)
        {
            // Within 1 unit the hit lands and the ball is recycled in the same frame.
            DamageCalculation();
            isTakeDone = true;
        }
        else
        {
            fireObj.transform.LookAt(target.transform);
            fireObj.transform.Translate(fireObj.transform.forward * step, Space.World);
        }

        if (isTakeDone)
        {
            ObjectPool.GetInstance().RecycleObj(fireObj);
            isTake = false;
        }
    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;

            // After recovery the role animation returns to run or idle, depending on whether the
            // player is moving.
            if (InteractionManager.Inst.isMove)
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run);
            }
            else
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle);
            }
        }

        // The skill ends only when the ball is finished and rigidity has been released, in either
        // order.
        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);

        AIBase target = InteractionManager.Inst.follow.targetAI;
        float dmg = DamageCalculate(skill);
        if (target.bufferList.Contains(Buffer.burning))
        {
                // For example, 100 base damage on a burning target becomes 130.
                dmg *= 1.3f;
        }
        if (target != null)
        {
            target.HPControl(-(int)dmg, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // Deducts the mana cost only if MP reaches it; otherwise nothing is spent.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
