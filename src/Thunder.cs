/*
 * Single-target thunder strike. Conjure captures the followed target and moves to sing. Once plan
 * elapses, TakeEffect spawns a "shanlei" effect at that target's body, applies one hit of skill
 * damage and moves to FHR. Recovery and waiting use the base FastHitRecoverRole and WaitTakeRole.
 */
using UnityEngine;

public class Thunder : SkillPlayerBase
{
    private RoleSkill skill;
    private AIBase _target;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        this.skill = _skill;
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
            case skillStateEnum.takeEffect:
                TakeEffect();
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
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
        // Captured at conjure, so the strike lands on the target chosen when the cast began, even
        // if the follow target changes during sing.
        _target = InteractionManager.Inst.follow.targetAI;
    }
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffect;
        }
    }
    private void TakeEffect()
    {
        Debug.Log("闪雷:" + _target);
        MainGameProp.Inst.CreatEffect("shanlei", _target.body.position);
        // Runs once, because the state leaves takeEffect in the same call.
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }
    private void FHR()
    {
        if (UnityEngine.Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }
    protected override void OnDamageCalculation(float _atk)
    {
        // Damage is truncated to int and negated before HPControl. The base hook then runs with 0.
        _target.HPControl(-(int)DamageCalculate(skill, true), false, false, skill.releseEffect);
        base.OnDamageCalculation(0);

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
