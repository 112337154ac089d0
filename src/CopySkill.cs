/*
 * Summons a clone. After plan seconds, Sing asks InteractionManager.Inst to create it, passing the
 * value DamageCalculate returns for this skill with false as the second argument. It then moves to
 * recovery, which OnUpdate routes to the base FastHitRecoverRole. No target is damaged here; the
 * computed value travels with the clone request. MP is deducted only when the caster has at least
 * skill.expend.
 */
using UnityEngine;

public class CopySkill : SkillPlayerBase
{
    public int lastId = 22;
    RoleSkill skill;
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
            case skillStateEnum.no:
                break;
        }
        TakeEffect();
    }

    /// <summary>
    /// 发现
    /// </summary>
    void Spotting()
    {

    }
    /// <summary>
    /// 凝聚
    /// </summary>
    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    /// <summary>
    /// 蓄力
    /// </summary>
    void Sing()
    {

        if (Time.time - startTime > plan)
        {
            // The damage value is worked out once, at creation, and handed to the clone instead of
            // being applied here.
            InteractionManager.Inst.CreatCloned(DamageCalculate(skill,false));
           
            skillState = skillStateEnum.FHR;
        }
    }

    /// <summary>
    /// 技能生效
    /// </summary>
    void TakeEffect()
    {
       if (isTake)
        {
           
        }
    }
    void TakeEffectContinue()
    {
    }
    void FHR()
    {
    }
    void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {

    }

    protected override bool OnConsumptionCalculation()
    {
        // The check uses >=, so MP 20 against expend 20 succeeds and leaves 0.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl((int)-skill.expend);
            return true;
        }
        return false;
    }
}
