/*
 * Grants Buffer.bloodthirsty to the caster and blocks clicks as soon as the skill starts, then
 * drives a state machine whose conjure step moves straight to sing. Sing only measures elapsed
 * time. In the takeEffectContinue state, TakeEffectContinue ticks DamageCalculation each frame
 * until plan + duration and then ends the skill, clearing rigidity once plan + fhr has passed.
 */
using UnityEngine;

public class Bloodthirsty : SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        isCanClick = false;

        // The buff is added at start, before any timing, so it is already in place during conjure
        // and sing.
        myAI.AddBuffComeRoleAI(Buffer.bloodthirsty);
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
        float timer = Time.time - startTime;
        if (timer >= plan)
        {
        }
    }
    void TakeEffect()
    {
    }
    void TakeEffectContinue()
    {
        // Rigidity and the effect window are timed separately. With plan 0.5, fhr 1 and duration
        // 4, the caster can act again after 1.5 s while ticking goes on until 4.5 s.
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
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl((int)-skill.expend);
            return true;
        }
        return false;
    }
}
