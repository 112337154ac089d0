/*
 * An evasion skill. The dodge buff is added to the caster at start, before any state runs, and
 * clicking is disabled. Conjure moves to sing, and sing takes no action after plan.
 * TakeEffectContinue holds the timing: it releases rigidity after plan+fhr and calls
 * DamageCalculation every frame until plan+duration.
 */
using UnityEngine;

/// <summary>
/// 闪避
/// </summary>
public class Dodge : SkillPlayerBase
{
    private RoleSkill skill;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        // Applied at start rather than after the cast time, so it is in place from the first
        // frame.
        myAI.AddBuffComeRoleAI(Buffer.dodge);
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
            case skillStateEnum.no:
                break;
        }
    }

    #region 技能流程

    //识时期
    private void Spotting()
    {
    }

    //咏唱 技能开始释放
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    //吟唱
    private void Sing()
    {
        float t = Time.time - startTime;
        if (t > plan)
        {
        }
    }

    //命中
    private void TakeEffect()
    {
    }

    private void TakeEffectContinue()
    {
        // The rigidity and damage timers are independent: when fhr is shorter than duration, the
        // caster can act again while the per-frame loop continues.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }

        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else
        {
            // Past plan+duration the skill goes idle, which stops further damage passes.
            skillState = skillStateEnum.no;
        }
    }

    //硬直
    private void FHR()
    {
        // Clears rigidity and ends the skill together once cast and recovery time have both
        // elapsed.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }

    //打断技能
    private void BreakSkill()
    {
    }

    #endregion

    protected override void OnDamageCalculation(float _atk)
    {
    }

    protected override bool OnConsumptionCalculation()
    {
        // Cost is paid only when MP covers it; a shortfall returns false.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
