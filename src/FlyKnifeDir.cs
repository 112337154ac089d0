/*
 * Throws flying knives toward the reminder marker, tracking each one in follow.bullets under this
 * skill's skillID. Sing waits plan seconds, takes a pooled feidao object, places it at the caster,
 * aims it level at the marker, records startPos and sets isTake. TakeEffect runs after the state
 * switch on every update, moving each knife of this skill and ending it at the first AI within
 * skill.radius or once it passes skill.range. The shared target field hands the struck AI from
 * TakeEffect to the OnDamageCalculation override, so it must be set before DamageCalculation is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

//飞刀
public class FlyKnifeDir : SkillPlayerBase
{
    private RoleSkill skill;
    private Vector3 startPos;
    private AIBase target;
    /// <summary>
    /// Knife step in units per call, not scaled by Time.deltaTime.
    /// </summary>
    private float _speed = 0.5f;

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
            default:
                break;
        }

        TakeEffect();
    }

    private void Spotting()
    {

    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            var ins = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(),"feidao");
            InteractionManager.Inst.follow.bullets.Add(ins, skillID);
            ins.transform.position = myAI.body.position;

            Vector3 vec3 = InteractionManager.Inst.follow.reminders.transform.position;
            vec3.y = ins.transform.position.y;
            ins.transform.LookAt(vec3);
            // Range is measured from where the caster stood at launch, even if the caster moves
            // afterward.
            startPos = myAI.body.position;
            skillState = skillStateEnum.FHR;
            isTake = true;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
            return;

        // All knives registered under skillID are handled here, and each is measured against the
        // single startPos field, which the latest Sing sets.
        var bullets = InteractionManager.Inst.follow.GetBullets(skillID);
        for (int i = bullets.Count - 1; i >= 0; i--)
        {
            var bu = bullets[i];
            bool isBreak = false;
            if (Vector3.Distance(startPos, bu.transform.position) > skill.range)
            {
                isBreak = true;
            }
            else
            {
                bu.transform.Translate(bu.transform.forward * _speed, Space.World);
                target = InteractionManager.Inst.GetAtkAI(bu, skill.radius);
                if (target != null)
                {
                    // A knife stops at its first hit: it deals damage once, is removed from
                    // follow.bullets and is returned to the pool.
                    isBreak = true;
                    DamageCalculation();
                }
            }

            if (isBreak)
            {
                InteractionManager.Inst.follow.bullets.Remove(bu);
                ObjectPool.GetInstance().RecycleObj(bu);
            }
        }

        // The per-frame work stops once GetBullets reports no knives for this skill.
        if (bullets.Count == 0)
        {
            isTake = false;
        }
    }

    private void TakeEffectContinue()
    {
    }

    private void FHR()
    {

    }

    private void BreakSkill()
    {

    }

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        float atk = DamageCalculate(skill);
        // target stays null when no AI was struck, and then no damage is applied.
        if (target != null)
        {
            target.HPControl(-(int)(atk), false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            // The cost is deducted only when MP covers all of it; a shortfall returns false and
            // takes nothing.
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
