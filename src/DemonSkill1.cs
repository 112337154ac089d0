/*
 * A contract skill that applies to the caster the first two buffs in the follow's demonContract
 * array during its conjure frame, then waits out recovery. OnSkillStartPlayer clears isCanClick as
 * soon as the skill starts. The local FHR ends the skill after plan+fhr. OnDamageCalculation is
 * empty, so the timed loop in TakeEffectContinue deals no damage through this class.
 */
using UnityEngine;

/// <summary>
/// 恶魔契约
/// </summary>
public class DemonSkill1 : SkillPlayerBase
{
    private RoleSkill skill;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        // Cleared at start, before any state of the skill has run.
        isCanClick = false;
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
                // Here the recovery state routes to the local FHR rather than FastHitRecoverRole;
                // it ends the skill after plan+fhr without touching isRigidity.
                FHR();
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
        // Both contract buffs come from the follow's `demonContract` entries. They are applied to
        // `myAI` once, and the skill goes on to its recovery.
        myAI.AddBuffComeRoleAI(InteractionManager.Inst.follow.demonContract[0]);
        // demonContract must hold at least two entries, or indexing fails before the state
        // changes.
        myAI.AddBuffComeRoleAI(InteractionManager.Inst.follow.demonContract[1]);
        skillState = skillStateEnum.FHR;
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
        // Inside the window DamageCalculation runs every frame; once plan+duration passes, the
        // skill goes idle.
        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else
        {
            skillState = skillStateEnum.no;
        }
    }

    //硬直
    private void FHR()
    {
        // Recovery ends purely on time, measured from startTime past both the cast and the
        // recovery lengths.
        if (Time.time - startTime > plan + fhr)
        {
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
        // MP is reduced by the cost only when enough is present; otherwise false is returned.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
