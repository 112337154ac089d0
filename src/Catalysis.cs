/*
 * Applies an area accuracy debuff. After plan seconds, Sing spawns the cuihua effect on the caster
 * and collects every enemy within skill.range of InteractionManager.Inst.follow's body. It then
 * calls DamageCalculation, whose override adds Buffer.hitrate_down to each collected enemy.
 * TakeEffect runs every frame from OnUpdate and, while isTake holds, removes that debuff from the
 * same list once plan + duration has passed. The list is a field, so both steps act on the set
 * chosen at cast time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Catalysis : SkillPlayerBase
{
    private RoleSkill skill;
    private List<AIBase> _Targets = new List<AIBase> ();
    GameObject smoke;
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
        // This call sits outside the switch so the debuff expires even when the state machine is
        // in recovery or finished.
        TakeEffect();
    }

    private void Spotting() { }
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    private void Sing()
    {
       
        if (Time.time - startTime > plan)
        {
            smoke=MainGameProp.Inst.CreatEffect("cuihua", myAI.body, 2);

            skillState = skillStateEnum.FHR;
            // The area is centred on the followed character's body rather than on myAI's.
            _Targets = InteractionManager.Inst.GetAtkAIs(skill.range, InteractionManager.Inst.follow.body.position);
            Debug.Log(_Targets.Count);
            DamageCalculation();
            isTake = true;

            
        }
    }

    private void TakeEffect()
    {
        if (isTake)
        {

            if (Time.time - startTime > plan + duration)
            {
                // An empty list skips the loop. isTake is cleared either way, so the removal
                // happens only once.
                if (_Targets.Count != 0)
                {
                    foreach (var item in _Targets)
                    {
                        item.RemoveBuffer(Buffer.hitrate_down);
                    }
                }
                isTake = false;
            }
        }
    }
    void TakeEffectContinue()
    {
        float timer = Time.time - startTime;
        if (timer < plan + fhr)
        {
        }
        

    }
   

    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }
        // This local recovery ends only after the debuff has expired and rigidity is off.
        if (!isTake&&!myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }


    }
    void BreakSkill() { }
    protected override void OnDamageCalculation(float _atk)
    {
        foreach (var item in _Targets)
        {
            item.AddBuffComeRoleAI(Buffer.hitrate_down);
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
