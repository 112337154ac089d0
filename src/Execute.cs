/*
 * A single-target strike run as a per-frame state machine. `OnUpdate` dispatches on `skillState`:
 * conjure moves to sing, and sing waits `plan` seconds before reading the follow's `targetAI`. It
 * then spawns an effect on that target and enters takeEffect, which deals damage once before
 * recovery. `_target` is the state shared between `Sing` and `OnDamageCalculation`.
 * `OnConsumptionCalculation` checks and spends MP.
 */
using UnityEngine;

/// <summary>
/// 斩杀
/// </summary>
public class Execute : SkillPlayerBase
{
    private RoleSkill skill;
    private AIBase _target;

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
            // The target is fixed at the end of the cast and reused for the damage; with none left
            // (it was lost in the cast), nothing is struck and the hero recovers.
            _target = InteractionManager.Inst.follow.targetAI;
            if (_target == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            MainGameProp.Inst.CreatEffect("duanjue", _target.body, 0.5f);
            skillState = skillStateEnum.takeEffect;
        }
    }

    //命中
    private void TakeEffect()
    {
        DamageCalculation();
        // Only one damage pass happens; recovery runs from the next frame's dispatch.
        skillState = skillStateEnum.FHR;
    }

    private void TakeEffectContinue()
    {
    }

    //硬直
    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            isRigidity = false;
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
        // The base hook gets 0, and the real damage is applied below.
        base.OnDamageCalculation(0);
        float value = DamageCalculate(skill);

        //当血小于一半的时候
        if (_target.HP <= _target.MaxHp * 0.5f)
        {
            // At exactly half it still doubles: with MaxHp 200 and HP 100, the threshold is 100,
            // so a calculated 40 becomes 80.
            value = value * 2f;
        }

        // The value is truncated only after doubling, so 40.6 becomes 81. The minus sign makes it
        // an HP loss.
        _target.HPControl(-(int) (value), false, false, skill.releseEffect);
    }

    protected override bool OnConsumptionCalculation()
    {
        // Equal MP suffices: with 10 MP and `expend` 10, the cast proceeds and MP drops to 0.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
