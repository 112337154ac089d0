/*
 * Passive wind sword skill. On start it disables clicking and gives the caster the windsword buff.
 * Most handlers are empty, and Conjure only moves to sing. takeEffectContinue repeats
 * DamageCalculation and manages rigidity until the skill goes idle. The OnDamageCalculation
 * override is empty, so those calls only run whatever the base DamageCalculation does.
 */
using UnityEngine;
public class WindSword : SkillPlayerBase
{
    private RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.windsword, 0);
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

    /// <summary>
    /// Rigidity is released after plan + fhr. DamageCalculation repeats on every update until plan
    /// + duration, and then, once the rigidity is released too, the skill returns to idle.
    /// </summary>
    private void TakeEffectContinue()
    {
        if (Time.time - startTime > (plan + fhr))
        {
            myAI.isRigidity = false;
        }
        // Example: plan 1, fhr 0.5 and duration 0.2 give damage calls until 1.2 s. The skill stays
        // in this state until 1.5 s, when rigidity is also released.
        if (Time.time - startTime < (plan + duration))
        {
            DamageCalculation();
        }
        else if (Time.time - startTime > (plan + fhr))
        {
            skillState = skillStateEnum.no;
        }
    }

    private void FHR()
    {
        // Returns to idle and frees the caster once plan + fhr has passed since the cast started.
        if (UnityEngine.Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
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
        // The cast is allowed only if MP covers skill.expend. The amount taken is expend truncated
        // to int, so 7.9 takes 7.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }

}
