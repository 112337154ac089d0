/*
 * Area skill that takes a fifth of each nearby enemy's current HP. When plan has passed, Sing
 * spawns the anhunqu effect at the caster, turned 90 degrees about X, and sets takeEffect.
 * TakeEffect then calls DamageCalculation once and moves to FHR.
 */
using System.Collections.Generic;
using UnityEngine;

public class Requiem : SkillPlayerBase  //安魂曲
{
    RoleSkill skill;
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
            case skillStateEnum.takeEffectContinue:
                TakeEffectContinue();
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
            skillState = skillStateEnum.takeEffect;
            GameObject obj = MainGameProp.Inst.CreatEffect("anhunqu", myAI.body.position, 2);

            obj.transform.localEulerAngles = new Vector3(90, 0, 0);
        }
    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {
        // Runs on the frame after Sing switched state, since OnUpdate dispatches only once per
        // frame.
        DamageCalculation();

        skillState = skillStateEnum.FHR;

    }
    /// <summary>
    /// 生效持续阶段
    /// </summary>
    void TakeEffectContinue()
    {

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
        base.OnDamageCalculation(0);
        // The radius is a fixed 5, not skill.range.
        List<AIBase> _enemyAIs = InteractionManager.Inst.GetAtkAIs(5);
        foreach (AIBase item in _enemyAIs)
        {
            // Damage is 20% of the HP each enemy has at the hit, truncated: HP 237 loses 47 (from
            // 47.4), and HP 4 loses 0.
            item.HPControl(-(int)(item.HP * 0.2 ), false, false, skill.releseEffect);
        }
    }

    /// <summary>
    /// 消耗计算
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        // With expend 10 and MP 10 the cast goes through and leaves 0 MP; with MP 9 nothing is
        // spent.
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
