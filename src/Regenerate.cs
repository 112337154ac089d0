/*
 * Self-healing buff. When plan has passed, Sing adds Buffer.regenerate to the caster, attaches the
 * zaisheng effect under its body's effect child and raises isTake. OnUpdate calls TakeEffect every
 * frame whatever the state. Once plan + duration has passed since startTime, TakeEffect returns
 * the effect to the pool, removes the buff and lowers isTake.
 */
using UnityEngine;

public class Regenerate : SkillPlayerBase   //再生
{
    RoleSkill skill;
    /// <summary>
    /// Holds the effect from Sing until TakeEffect returns it to the pool.
    /// </summary>
    public GameObject buffObj;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {

        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.spotting:
                Spotting();
                break;
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.breakSkill:
                BreakSkill();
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
            case skillStateEnum.no:
                break;
        }
        // Runs in every state, so the buff ends on time even after the skill has reached state no.
        // With plan 1 and duration 10, the buff lasts from 1 s to 11 s after startTime.
        TakeEffect();
    }

    void Spotting()
    {
    }

    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Conjure()
    {
        skillState = skillStateEnum.sing;

    }


    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            buffObj = MainGameProp.Inst.CreatEffectOnly("zaisheng", myAI.body.Find("effect"), 0);
            myAI.AddBuffComeRoleAI(Buffer.regenerate);
            isTake = true;
            skillState = skillStateEnum.FHR;

        }
    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {
        if (!isTake) return;
        if (Time.time - startTime >= plan + duration)
        {
            ObjectPool.GetInstance().RecycleObj(buffObj);
            myAI.RemoveBuffer(Buffer.regenerate);
            isTake = false;
        }
    }

    /// <summary>
    /// 僵直及后摇
    /// </summary>
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }

    void BreakSkill()
    {

    }
    /// <summary>
    /// 伤害计算
    /// </summary>
    protected override void OnDamageCalculation(float _atk)
    {

    }

    /// <summary>
    /// 消耗计算
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        else
        {
            return false;
        }
    }
}
