/*
 * Raises a defence: the leftshield buff goes on the caster at start, and clicking is turned off.
 * Conjure moves to an empty Sing. TakeEffectContinue and FHR run their timers only if skillState
 * is set to them elsewhere. The wait state is handed to the base WaitTakeRole.
 */
using UnityEngine;

/// <summary>
/// 防御：使用防御手段减少自己受到的伤害。
/// </summary>
public class LeftShield : SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.leftshield);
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
            case skillStateEnum.wait:
                WaitTakeRole();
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
        // Rigidity ends at plan plus fhr while the state lasts to plan plus duration; plan 0.5,
        // fhr 0.5 and duration 6 give 1 s and 6.5 s.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        if (Time.time - startTime < plan + duration)
        {
            // Calls the damage step every frame, though this class's hook is empty.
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
            // FHR ends the skill at the same moment it frees the caster.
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
        // The shield is raised only if MP covers the cost; the truncated cost is then subtracted.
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
