/*
 * An instant area attack. Once the cast time passes, it damages every AI the interaction manager
 * returns within 5 units, enters recovery and plays a fan effect at the caster's body.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 刀扇
/// </summary>
public class DaoFan : SkillPlayerBase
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
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
        }
    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            // Damage is applied in the same frame the cast ends, so this skill has no separate
            // takeEffect stage.
            DamageCalculation();
            skillState = skillStateEnum.FHR;
            MainGameProp.Inst.CreatEffect("daoshan", myAI.body.position);
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        List<AIBase> targets = InteractionManager.Inst.GetAtkAIs(5f);
        foreach (var aI in targets)
        {
            // DamageCalculate is called once per target, so each hit gets its own value.
            float value = DamageCalculate(skill);
            aI.HPControl(-(int)value, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // Returns false without spending anything when MP is below the cost.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }
        return false;
    }
}
