/*
 * Skill that works through a buff on the caster: when made, it adds Buffer.manasuck to its own AI
 * and turns off isCanClick. Conjure passes straight to sing, which waits out plan and does nothing
 * more. In takeEffectContinue it calls DamageCalculation every frame until plan + duration, then
 * rests in state no. Unlike MagicSword, none of its states clear myAI.isRigidity.
 */
using UnityEngine;

public class ManaSuck : SkillPlayerBase  //嗜魂
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.manasuck);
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

        // Called once per frame inside the window, so the number of calls follows the frame rate.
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
        // The check compares MP with the float cost, but the amount spent is truncated to int.
        // With expend 2.7, an MP of 2.7 or more passes and 2 is taken. With too little MP nothing
        // is spent and false is returned.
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
