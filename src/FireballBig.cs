/*
 * Casts a large fireball that flies straight from the caster toward the reminder marker. It
 * damages each eligible role in the player pool that it passes within one unit of, at most once
 * per cast. OnUpdate dispatches on skillState: Conjure turns the caster toward the marker and
 * moves to sing, and Sing waits plan seconds, then spawns and aims the pooled effect and moves to
 * FHR. TakeEffect is also called at the end of every OnUpdate, so the ball keeps moving and
 * hitting while the caster recovers, until it passes range and is recycled. fireObj, startVec3,
 * Pre_targets and isTake carry the flight from Sing to TakeEffect.
 */
using System.Collections.Generic;
using UnityEngine;

// 大火球术
public class FireballBig : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject fireObj;
    /// <summary>
    /// Roles already damaged by the current fireball; Sing creates a new list just before it turns
    /// isTake on.
    /// </summary>
    private List<AIBase> Pre_targets;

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
        Debug.LogError("释放大火球术");
        skillState = skillStateEnum.sing;
        myAI.body.LookAt(InteractionManager.Inst.follow.reminders.transform.position);
    }
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            fireObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "xiaohuoqiu");
            startVec3 = fireObj.transform.position = myAI.body.position;

            var vec3 = InteractionManager.Inst.follow.reminders.transform.position;
            // Flattening y to the ball's own height keeps LookAt from tilting it, so the ball
            // flies level.
            vec3.y = fireObj.transform.position.y;
            fireObj.transform.LookAt(vec3);
            // A fresh list each cast: each enemy is hit once per fireball.
            Pre_targets = new List<AIBase>();
            isTake = true;

            skillState = skillStateEnum.FHR;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
            return;

        // Once recycled, the fireball is neither moved nor tested for hits.
        if (Vector3.Distance(fireObj.transform.position, startVec3) > range)
        {
            BreakObj();
            return;
        }

        // Moves 60 units per second in world space; at 60 fps that is one unit a frame, the same
        // as the hit distance below.
        fireObj.transform.Translate(fireObj.transform.forward * 60 * Time.deltaTime, Space.World);

        for (int i = InteractionManager.Inst.PlayerObjsPool.Count - 1; i >= 0; i--)
        {

            AIBase ai = InteractionManager.Inst.PlayerObjsPool[i];
            // Hits only roles in the deadman state with HP above zero that are not yet in
            // Pre_targets and are closer than one unit.
            if (ai.roleState == roleEnum.deadman && ai.HP > 0 && !Pre_targets.Contains(ai) && Vector3.Distance(ai.body.position, fireObj.transform.position) < 1)
            {
                Debug.LogError("生效");
                OnDamageCalculation(ai);
                Pre_targets.Add(ai);
            }
        }
    }

    private void BreakObj()
    {
        ObjectPool.GetInstance().RecycleObj(fireObj);
        isTake = false;
    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            if (InteractionManager.Inst.isMove)
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run, false);
            }
            else
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle, false);
            }
        }

        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    protected void OnDamageCalculation(AIBase _target)
    {
        float atk = DamageCalculate(skill);
        if (_target.bufferList.Contains(Buffer.burning))
        {
            // Burning targets take 30% more, and the int cast truncates: 100 becomes 130, while
            // 55.5 gives 72.15 and deals 72.
            atk *= 1.3f;
        }
        _target.HPControl(-(int)atk);
    }

    protected override bool OnConsumptionCalculation()
    {
        // Mana is deducted only when it covers the full cost: MP 10 against expend 10 passes and
        // leaves 0, while MP 9 fails and nothing is taken.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
