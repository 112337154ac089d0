/*
 * Fires ice lances that fly straight for about a second, hitting each AI in their path once and
 * freezing those already slowed by iceslow. Each cast adds an IceLanceObj to iceLanceObjs with its
 * pooled object, its own list of AIs already hit and its cast time, so several lances can fly at
 * once. TakeEffect runs every frame and moves each lance. It points curIceLanceObj at that lance
 * before calling DamageCalculation, and OnDamageCalculation reads it. A lance goes back to the
 * pool once plan plus 1 s has passed since its cast.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 冰枪：发射一支冰枪，对命中的目标造成伤害，并冰冻已被寒冰减速的目标。
/// </summary>
public class IceLance : SkillPlayerBase
{
    RoleSkill skill;
    List<IceLanceObj> iceLanceObjs;
    /// <summary>
    /// The lance being processed; TakeEffect sets it before each DamageCalculation so damage uses
    /// that lance's position and hit list.
    /// </summary>
    IceLanceObj curIceLanceObj;

    bool isBuff;
    float buffTimer;
    /// <summary>
    /// Collects frozen AIs across casts; the local with the same name in Sing is the new lance's
    /// own hit list.
    /// </summary>
    List<AIBase> _FrozenTargets;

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
            default:
                break;
        }
        TakeEffect();
    }
    void Spotting()
    {

    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
        // Made once and kept, so lances from earlier casts still fly during a new cast.
        if (iceLanceObjs == null)
        {
            iceLanceObjs = new List<IceLanceObj>();
        }
    }
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            GameObject go = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "冰枪");
            go.transform.position = myAI.body.position;
            AIBase curTarget = InteractionManager.Inst.follow.targetAI;
            if (curTarget != null)
            {
                go.transform.LookAt(curTarget.transform.position);
            }
            else
            {
                go.transform.LookAt(myAI.transform.Find("forward"));
            }
            isTake = true;
            List<AIBase> _FrozenTargets = new List<AIBase>();
            iceLanceObjs.Add(new IceLanceObj(go, _FrozenTargets, startTime));
            skillState = skillStateEnum.FHR;
        }
    }

    void TakeEffect()
    {
        if (!isTake) return;
        // Walks backwards so removing an expired lance does not skip the next one.
        for (int i = iceLanceObjs.Count - 1; i >= 0; i--)
        {
            curIceLanceObj = iceLanceObjs[i];
            // Each lance is timed from its own cast. It spawns at plan and lives until plan plus
            // 1, flying about 10 units at 10 units per second.
            if (Time.time - curIceLanceObj.startTime < plan + 1f)
            {
                curIceLanceObj.icelance.transform.position += curIceLanceObj.icelance.transform.forward * Time.deltaTime * 10f;
                DamageCalculation();
            }
            else
            {
                ObjectPool.GetInstance().RecycleObj(curIceLanceObj.icelance);
                iceLanceObjs.Remove(curIceLanceObj);
            }                       
        }
        if (iceLanceObjs.Count == 0)
        {
            isTake = false;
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
        // Looks up the AIs near the lance's current position.
        List<AIBase> hit = InteractionManager.Inst.GetAtkAIs(curIceLanceObj.icelance.transform.position, 3, 1, 1);
        List<AIBase> _hit = new List<AIBase>();
        foreach (AIBase item in hit)
        {
            bool alreadyHit = false;
            foreach (var item2 in curIceLanceObj._frozenTargets)
            {
                // A match means equal body positions, not the same object; such an AI is not
                // damaged again by this lance.
                if (item2.body.position == item.body.position)
                {
                    alreadyHit = true;
                    break;
                }
            }
            if (!alreadyHit)
            {
                curIceLanceObj._frozenTargets.Add(item);
                _hit.Add(item);
            }
        }
        foreach (var item in _hit)
        {
            float hurts = DamageCalculate(skill, true);
            if (item.bufferList.Contains(Buffer.iceslow))
            {
                // The freeze lasts for the skill's duration and applies only to AIs carrying
                // iceslow at the moment of the hit.
                item.AddBuffComeRoleAI(Buffer.frozen, duration);
                if (_FrozenTargets == null)
                {
                    _FrozenTargets = new List<AIBase>();
                }
                _FrozenTargets.Add(item);
            }
            item.HPControl(-(int)hurts, false, false, skill.releseEffect);
            // The base hook is called once for each newly hit AI.
            base.OnDamageCalculation(0);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // A lance is fired only if MP covers the cost; the int cast truncates the amount taken.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        else
        {
            return false;
        }
    }
}
