/*
 * Strikes the hero's current target once after the cast time plan. A DeadMan whose type is not 3
 * loses all of its current HP, and a type-3 one takes computed skill damage. Sing stores the
 * target in _target and places the effect at its body. TakeEffect deals the damage on the next
 * frame and moves to FHR, which ends the skill after plan plus fhr. The stored _target is used for
 * damage, so changing target after the cast does not move the hit.
 */
using UnityEngine;

/// <summary>
/// 彼岸花：使出恐怖的彼岸花，让弱小的敌人死亡，对非弱小敌人造成伤害。
/// </summary>
public class Higanbana : SkillPlayerBase
{
    RoleSkill skill;
    AIBase _target;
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
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffect;
            // The effect is placed at the current target, which the damage then strikes; a target
            // lost in the cast leaves nothing to strike, and the hero recovers.
            _target = InteractionManager.Inst.follow.targetAI;
            if (_target == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            // The effect is placed at the body's position at cast time and does not follow the
            // target.
            MainGameProp.Inst.CreatEffect("bianhua", _target.body.position, 2);
        }
    }
    void TakeEffect()
    {
        // Runs exactly once, since the state changes to FHR in the same call.
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }
    void TakeEffectContinue()
    {
    }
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

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        AIBase target = _target;
        // Choice by type: HP 250 on a non-type-3 target sends HPControl -250, and a type-3 target
        // takes DamageCalculate for the skill row.
        if ((target as DeadmanAI).DeadMan.type != 3)
        {
            target.HPControl(-(int)target.HP, false, false, skill.releseEffect);
        }
        else
        {
            float hurts = DamageCalculate(skill, true);
            target.HPControl(-(int)hurts, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP is spent only when the caster has enough; otherwise the cast returns false.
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
