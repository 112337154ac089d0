/*
 * Template skill that routes every state of the machine to its own handler. Only Conjure,
 * TakeEffectContinue, FHR and mana consumption have bodies. Unlike the passive skills, nothing
 * here touches rigidity, so FHR only returns the state to idle.
 */
using UnityEngine;
public class _SkillExample : SkillPlayerBase
{
    private RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }
    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.no:
                break;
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

    private void Spotting()
    {
    }


    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
    }

    private void TakeEffect()
    {
    }

    private void TakeEffectContinue()
    {
        // Example: plan 1 and duration 2 call DamageCalculation on each update until 3 s after the
        // start, then go idle.
        if (Time.time - startTime < (plan + duration))
        {
            DamageCalculation();
        }
        else
        {
            skillState = skillStateEnum.no;
        }
    }

    private void FHR()
    {
        // Only the state changes here. The caster's rigidity is left as it is.
        if (UnityEngine.Time.time - startTime > plan + fhr)
        {
            skillState = skillStateEnum.no;
        }
    }

    private void BreakSkill()
    {

    }
    protected override void OnDamageCalculation(float _atk)
    {
    }

    protected override bool OnConsumptionCalculation()
    {
        // The cast is allowed only if MP covers skill.expend. The truncated amount is deducted.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }

}
