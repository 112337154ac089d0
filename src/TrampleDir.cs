/*
 * Makes the caster leap toward a marked point and stun what it lands among. After plan seconds,
 * Sing aims the body at the followed character's reminders position, flattened to the caster's
 * height, and records the start point. TakeEffect then pushes the followed body forward each frame
 * until it arrives, overshoots or runs out of time. It lands through DamageCalculation, whose
 * override damages every living enemy within skill.radius and gives it Buffer.vertigo.
 * TakeEffectContinue runs every frame and lifts the stun two seconds after landing; the local FHR
 * clears rigidity on the caster and the targets.
 */
using System.Collections.Generic;
using UnityEngine;
public class TrampleDir : SkillPlayerBase
{
    RoleSkill skill;
    float takeTime;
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
            skillState = skillStateEnum.takeEffect;
            targetPos = InteractionManager.Inst.follow.reminders.transform.position;
            // Using the caster's own height keeps LookAt from tilting the body up or down.
            targetPos.y=myAI.transform.position.y;
            startPos = myAI.body.position;
            myAI.body.LookAt(targetPos);
            takeTime = startTime;
        }
    }


    
    Vector3 targetPos;
    Vector3 startPos;
    void TakeEffect()
    {
        // Speed is 30 units per second along the caster's forward, so a target 12 units away is
        // reached in about 0.4 s.
        InteractionManager.Inst.follow.body.Translate(myAI.transform.forward * 30 * Time.deltaTime, Space.World);

        bool isStop = false;
       
        if (Vector3.Distance(myAI.transform.position, targetPos) < 1)
        {
            isStop = true;
        }

        // This is the overshoot check: with the target 12 units from the start, the leap stops
        // once the body is more than 13 units from where it began.
        if (Vector3.Distance(myAI.body.position, startPos) > Vector3.Distance(startPos, targetPos)+1)
        {
            isStop = true;
        }

        // A one-second cap after plan ends the leap even if neither distance check fires.
        if (Time.time-startTime> plan+1)
        {
            isStop = true;
        }

        if (isStop)
        {

            DamageCalculation();
            skillState = skillStateEnum.FHR;
            // takeTime is reset here so the two-second stun counts from landing, not from the
            // cast.
            takeTime = Time.time;
            isTake = true;
        }
    }
    List<AIBase> _targets;
    void TakeEffectContinue()
    {
       
        if (isTake)
        {
            if (Time.time-takeTime > 2)
            {
                foreach (var item in _targets)
                {
                    if(item!=null)
                    item.RemoveBuffer(Buffer.vertigo);
                }
                isTake = false;
            }
        }
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
            foreach (var item in _targets)
            {
                if (item != null)
                    item.isRigidity = false;
            }
        }
    }
    void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {
        MainGameProp.Inst.CreatEffect("jianta", myAI.body.position, 2);
        // Damage and stun are applied only while still in takeEffect; a call from any other state
        // just spawns the jianta effect.
        if (skillState == skillStateEnum.takeEffect)
        {
            _targets = InteractionManager.Inst.GetAtkAIs(skill.radius);
            foreach (var item in _targets)
            {
                if (item != null&&item.HP>0)
                {
                    float atk = DamageCalculate(skill);
                    item.HPControl((int)-atk, false, false, skill.releseEffect);
                    item.AddBuffComeRoleAI(Buffer.vertigo);
                    base.OnDamageCalculation(0);
                }
            }
        }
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
