/*
 * Skill that works through a buff on the caster: when made, it adds Buffer.rightsword to its own
 * AI and turns off isCanClick. Sing waits out plan without acting. In takeEffectContinue the
 * caster's rigidity ends once plan + fhr has passed, and DamageCalculation runs every frame until
 * plan + duration. The skill then rests in state no, and its OnDamageCalculation is empty.
 */
using UnityEngine;

public class RightSword : SkillPlayerBase  //右爆
{
    RoleSkill skill;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        // Stays off until another skill sets it, as RecoverSing does for every other skill in the
        // hero's list.
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.rightsword);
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
        float time = Time.time - startTime;
        if (time > plan)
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
        // Checked every frame; if fhr is longer than duration, the state ends first and this
        // method never clears the rigidity.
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
