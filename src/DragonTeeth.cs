/*
 * A melee sweep whose side flips after each damage pass. Sing spawns the effect on the caster's
 * body, rotated 0 or 180 degrees by isFront, and moves to takeEffect. TakeEffect runs one damage
 * pass and enters recovery. Each pass collects targets within 5 units using the query for the
 * current side and flips isFront. It then damages each target and knocks it 2 units back along its
 * own forward axis.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 龙牙
/// </summary>
public class DragonTeeth : SkillPlayerBase
{
    private RoleSkill skill;
    private bool isFront;
    /// <summary>
    /// Read-only view of isFront; it is true right after the skill starts.
    /// </summary>
    public bool Dir => isFront;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
        // Every cast starts on the front side, whatever the previous cast left.
        isFront = true;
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
    }

    #region 技能流程

    //识时期
    private void Spotting()
    {
    }

    //咏唱 技能开始释放
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    //吟唱
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            var obj = MainGameProp.Inst.CreatEffect("longya", myAI.body, 2f);
            // A Y rotation of 0 or 180 turns the effect to match the side that the damage pass
            // will use.
            obj.transform.localEulerAngles = new Vector3(0, isFront ? 0 : 180, 0);
            skillState = skillStateEnum.takeEffect;
        }
    }

    //命中
    private void TakeEffect()
    {
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }

    /// <summary>
    /// Releases rigidity after plan+fhr and deals damage every frame until plan+duration; each call
    /// also flips the side.
    /// </summary>
    private void TakeEffectContinue()
    {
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

    //硬直
    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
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
        base.OnDamageCalculation(0);


        // Each pass alternates between the cones of 75 degrees in front and behind, both within
        // 5 units.
        List<AIBase> targets =
            isFront ? InteractionManager.Inst.GetAtkAIs(5f, 75, "") : InteractionManager.Inst.GetAtkAIs(5f, 105, "");
        // The flag flips before targets are hit, so Dir already reports the side of the next pass
        // while this one is applied.
        isFront = !isFront;
        UIGameProp.Inst.UpdateMessage(4);

        foreach (var aI in targets)
        {
            // Null entries in the returned list are skipped.
            if (aI != null)
            {
                float value = DamageCalculate(skill);
                aI.HPControl(-(int)value, false, false, skill.releseEffect);
                // The target moves 2 units opposite to its own facing, not directly away from the
                // caster.
                aI.body.position -= aI.body.forward * 2;
            }
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // The skill consumes its mana cost only when MP is at least that much.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
