/*
 * Skill that works through a buff on the caster: when made, it adds Buffer.magicsword to its own
 * AI and turns off isCanClick. Conjure passes straight to sing, which waits out plan and does
 * nothing more. In takeEffectContinue it frees the caster from rigidity once plan + fhr has passed
 * and calls DamageCalculation every frame until plan + duration, then rests in state no. Its own
 * OnDamageCalculation is empty.
 */
using UnityEngine;

public class MagicSword : SkillPlayerBase   //魔斩
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        // Nothing in this class sets isCanClick back; RecoverSing turns it on again for the other
        // skills in the hero's skill list.
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.magicsword);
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
                FHR();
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

        }
    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {

    }
    /// <summary>
    /// 生效持续阶段
    /// </summary>
    void TakeEffectContinue()
    {
        // The two windows overlap: with plan 0.5, fhr 1 and duration 5, the caster can act again
        // 1.5 s after startTime while the per-frame calls go on until 5.5 s.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else
        {
            skillState = skillStateEnum.no;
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
