/*
 * Runs a timed self-buff that calls DamageCalculation every frame while it lasts. After plan
 * seconds, Sing spawns the xueluan effect on the caster's effect child, adds Buffer.bloodfrenzy,
 * sets isTake and moves to recovery. OnUpdate calls TakeEffectContinue on every frame regardless
 * of state. While isTake holds, it ticks damage until plan + duration, then removes the buff,
 * clears isTake and recycles the effect.
 */
using UnityEngine;

public class BloodFrenzy : SkillPlayerBase
{
    RoleSkill skill;
   GameObject buffObj;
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
        // This call sits outside the switch so the buff keeps ticking and expires even after the
        // state machine has moved on to recovery.
        TakeEffectContinue();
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
        if (Time.time - startTime > plan)
        {
            buffObj= MainGameProp.Inst.CreatEffectOnly("xueluan", myAI.body.Find("effect") , 0);
            skillState = skillStateEnum.FHR;
            isTake = true;
            myAI.AddBuffComeRoleAI(Buffer.bloodfrenzy);
            
        }
    }

    void TakeEffect()
    {

    }
    void TakeEffectContinue()
    {
        if (isTake)
        {
            // For example, plan 1 and duration 6 tick from 1 s to 7 s after startTime, once per
            // frame, so the number of ticks depends on the frame rate.
            if (Time.time - startTime < plan + duration)
            {
                DamageCalculation();
            }
            else
            {

                myAI.RemoveBuffer(Buffer.bloodfrenzy);
                isTake = false;
                ObjectPool.GetInstance().RecycleObj(buffObj);
                
            }
        }
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        // This local recovery finishes only when the buff has ended and rigidity is off.
        if (!isTake&&!isRigidity)
        {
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
