/*
 * Lets the hero jump for a while. On start it gives InteractionManager.Inst.follow the hare buff
 * and turns off clicking. Conjure moves to sing, Sing adds hareUp and moves to takeEffect, and
 * TakeEffect removes hareUp after 3 seconds and ends the skill with state no. The buffs go to the
 * follow role, not to myAI.
 */
using UnityEngine;

/// <summary>
/// 野生兔跳：让自己跳起来，持续一段时间。
/// </summary>
public class Hare : SkillPlayerBase
{
    RoleSkill skill;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.hare);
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
            default:
                break;
        }
    }
    void Spotting()
    {

    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    void Sing()
    {
        InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.hareUp);
        skillState = skillStateEnum.takeEffect;
    }
    void TakeEffect()
    {
        // A fixed 3 s from startTime, independent of plan or duration; startTime 10 clears hareUp
        // once Time.time reaches 13.
        if (Time.time-startTime>=3)
        {
            InteractionManager.Inst.follow.RemoveBuffer(Buffer.hareUp);
            skillState = skillStateEnum.no;
        }
    }
    void TakeEffectContinue()
    {
        // Calls DamageCalculation every frame inside plan plus duration, though
        // OnDamageCalculation here does nothing.
        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else 
        {
            skillState = skillStateEnum.no;
        }
    }
    void FHR()
    {
        // Rigidity ends and the skill closes once plan plus fhr has passed.
        if(Time.time-startTime>plan+fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }
    void BreakSkill()
    {
    }

    protected override void OnDamageCalculation(float _atk)
    {
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP is taken only when the caster has at least the cost; the int cast truncates the
        // amount spent.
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
