/*
 * Area stomp around the caster. Once plan elapses, Sing spawns a "jianta" effect and moves to
 * takeEffect. There DamageCalculation collects the AIs in skill.range, damages each living one and
 * gives it vertigo, then moves to FHR. TakeEffectContinue runs every update outside the switch.
 * Once isTake is set, it lifts vertigo from the stored targets 2 seconds after plan, measured from
 * the cast start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trample : SkillPlayerBase
{
    private RoleSkill skill;
    private List<AIBase> _targets;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        this.skill = _skill;
    }
    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.no:
                break;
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
        // Runs outside the switch, so vertigo is lifted even after the state has returned to idle.
        TakeEffectContinue();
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
            MainGameProp.Inst.CreatEffect("jianta", myAI.body.position, 2);
            skillState = skillStateEnum.takeEffect;
            isTake = true;
        }
    }
    private void TakeEffect()
    {
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }
    private void TakeEffectContinue()
    {
        if (!isTake)
        {
            return;
        }
        // Example: plan 0.8 means vertigo is lifted on the first update after 2.8 s from the cast
        // start. _targets is filled on the update after Sing, well before this.
        if (Time.time - startTime > plan + 2)
        {
            foreach (var item in _targets)
            {
                if (item != null)
                {
                    item.RemoveBuffer(Buffer.vertigo);
                }
            }
            isTake = false;
        }

    }
    private void FHR()
    {
        if (UnityEngine.Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;

            // Frees the caster and every stored target together once plan + fhr has passed.
            foreach (var item in _targets)
            {
                if (item != null)
                {
                    item.isRigidity = false;
                }
            }
        }
    }

    private void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {
        // Targets are gathered only when this runs in takeEffect, which also sets the _targets
        // list later used to lift vertigo.
        if (skillState == skillStateEnum.takeEffect)
        {
            _targets = InteractionManager.Inst.GetAtkAIs(skill.range);
            foreach (var item in _targets)
            {
                // Dead or null entries are skipped. The base hook runs once per target hit.
                if (item != null && item.HP > 0)
                {
                    item.HPControl(-(int)DamageCalculate(skill, true), false, false, skill.releseEffect);
                    item.AddBuffComeRoleAI(Buffer.vertigo, 0);
                    base.OnDamageCalculation(0);

                }
            }
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // The cast is allowed only if MP covers skill.expend. The truncated amount is deducted.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
