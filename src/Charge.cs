/*
 * Performs a forward dash that strikes each enemy it touches once. After plan seconds, Sing starts
 * a fresh hit list, attaches the tuxi effect to the caster and sets isTake. TakeEffect, called
 * every frame from OnUpdate, moves InteractionManager.Inst.follow and runs DamageCalculation for
 * half a second, then recycles the effect. The OnDamageCalculation override hits each enemy from
 * GetAtkAIs(2) that is not yet in the hit list, heals the caster by 5 per new hit and records it.
 * ChargeObj simply pairs a target list with a start time.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChargeObj
{
    public List<AIBase> pre_target;
    public float startTime;
    public ChargeObj(List<AIBase> pre_target, float startTime)
    {
        this.pre_target = pre_target;
        this.startTime = startTime;
    }

}
public class Charge : SkillPlayerBase
{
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
    Vector3 dir_forward;

    GameObject effect;
    /// <summary>
    /// 凝聚
    /// </summary>
    void Conjure() {
        skillState = skillStateEnum.sing;
        // The caster's facing is stored at the moment the skill moves to sing.
        dir_forward = myAI.body.forward;
    } 

    /// <summary>
    /// 蓄力
    /// </summary>
    List<AIBase> Pre_targets;
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;

            // Each cast gets a new list, so enemies hit by an earlier dash can be hit again.
            Pre_targets = new List<AIBase>(); ;
            effect= MainGameProp.Inst.CreatEffectOnly("tuxi", myAI.body.Find("effect"), 0);

            isTake = true;
        }
    }

    /// <summary>
    /// 技能生效
    /// </summary>
    void TakeEffect()
    {
        if (isTake)
        {
            if (Time.time - startTime < plan + 0.5f)
            {
                float val = 5;
                // Speed is 5 for the first 0.15 s after plan and then falls by 12.5 per second. At
                // 0.3 s it is 5 - 0.15 * 12.5 = 3.125, and at 0.5 s it is 0.625.
                if (Time.time - startTime - plan > 0.15f)
                {
                    val = 5 - (Time.time - startTime - plan - 0.15f)*12.5f;
                }
                InteractionManager.Inst.follow.Move(val);
                DamageCalculation();
            }
            else
            {
              
                ObjectPool.GetInstance().RecycleObj(effect);
              
                isTake = false;
            }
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
        }

        // Recovery ends only once the dash is over and the followed character's isGen flag is
        // false.
        if (!isTake&&!InteractionManager.Inst.follow.isGen)
        {
            skillState = skillStateEnum.no;
        }
    }
    void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {
        List<AIBase> _Targets = InteractionManager.Inst.GetAtkAIs(2);
        foreach (var item in _Targets)
        {
            bool alreadyHit = false;
            foreach (var i in Pre_targets)
            {
                // Enemies are matched by reference, so two standing on one spot are both hit.
                if (i == item)
                {
                    alreadyHit = true;
                    break;
                }
            }

            if (!alreadyHit)
            {
                base.OnDamageCalculation(0);
                float atk = DamageCalculate(skill);
                item.HPControl((int)-atk,false,false, skill.releseEffect);
                // The heal applies only to newly hit enemies, so three fresh hits in one frame
                // restore 15.
                myAI.HPControl(5,false,false,0);
                Pre_targets.Add(item);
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
