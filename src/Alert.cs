/*
 * Runs a self-buff skill as a small state machine ticked by OnUpdate. Starting the skill blocks
 * clicks and adds Buffer.alter to the caster, and conjure hands straight to sing. Sing adds
 * Buffer.alter_rd and moves to takeEffect, which removes alter_rd once three seconds have passed
 * since startTime and then ends the skill. MP is charged through OnConsumptionCalculation, which
 * deducts only when the caster has at least skill.expend.
 */
using UnityEngine;
using DG.Tweening;

public class Alert : SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;
        myAI.AddBuffComeRoleAI(Buffer.alter);
       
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
            case skillStateEnum.no:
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

    /// <summary>
    /// 蓄力
    /// </summary>
    void Sing()
    {
  
        myAI.AddBuffComeRoleAI(Buffer.alter_rd);
        skillState = skillStateEnum.takeEffect;
    }
    void TakeEffect()
    {
        // The three seconds count from startTime, not from when sing finished, so any time spent
        // in conjure and sing comes out of the alter_rd window.
        if ((Time.time - startTime )>= 3 )
        {
            myAI.RemoveBuffer(Buffer.alter_rd);
            skillState = skillStateEnum.no;
        }
    }
    void TakeEffectContinue()
    {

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

    /// <summary>
    /// Returns false and deducts nothing when MP is short: MP 30 against expend 40 fails, while MP
    /// 40 passes and leaves 0.
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl((int)-skill.expend);
            return true;
        }
        return false;
    }
}
