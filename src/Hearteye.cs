/*
 * Opens the hero's eye: the hearteye buff goes on the caster at start, and clicking is turned off.
 * Conjure moves to sing, where nothing happens. The timed branches in TakeEffectContinue and FHR
 * run only if skillState is set to them. Both release rigidity once plan plus fhr has passed.
 */
using UnityEngine;

/// <summary>
/// 勇者瞳：开启眼瞳，为自己附加勇者瞳状态。
/// </summary>
public class Hearteye: SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.hearteye);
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
    }
    void TakeEffect()
    {
    }
    void TakeEffectContinue()
    {
        // Rigidity and state end at different times: with plan 0.5, fhr 1 and duration 10 the
        // caster moves after 1.5 s and the state lasts until 10.5 s.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        if (Time.time - startTime < plan + duration)
        {
            // Runs each frame in the window, but OnDamageCalculation here is empty.
            DamageCalculation();
        }
        else
        {
            skillState = skillStateEnum.no;
        }
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            // Unlike TakeEffectContinue, this path ends the skill as soon as rigidity is released.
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
        // The cast goes ahead only if MP covers the cost, which is then subtracted as an int.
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
