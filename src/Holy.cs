/*
 * Switches the hero to holy light by adding the holy buff to the caster when the skill starts, and
 * it turns clicking off. Conjure leads to an empty Sing. The timers in TakeEffectContinue and FHR,
 * both measured from startTime, act only if skillState reaches those states. Both release rigidity
 * after plan plus fhr, and FHR ends the skill at that point as well.
 */
using UnityEngine;

/// <summary>
/// 勇者神圣之光：变更为神圣之光，为自己附加神圣之光状态。
/// </summary>
public class Holy : SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.holy);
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
        // Rigidity can end before the state does; plan 1, fhr 0.5 and duration 8 free the caster
        // at 1.5 s and end the state at 9 s.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        if (Time.time - startTime < plan + duration)
        {
            // Called on every frame of the window, but the damage hook in this class does nothing.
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
        // Subtracts the truncated cost only when MP is at least the full cost.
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
