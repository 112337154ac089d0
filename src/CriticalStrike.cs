/*
 * A single-target strike whose damage scales with the follow's current share of health. Each frame
 * OnUpdate dispatches on skillState. The conjure state moves straight to sing. Sing waits until
 * plan seconds after startTime, locks onto the follow's current target, places an effect on it and
 * moves to takeEffect. TakeEffect runs one damage pass and hands over to recovery. The target
 * chosen in Sing is stored in _target and read later by OnDamageCalculation, so Sing must run
 * first.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 暴击
/// </summary>
public class CriticalStrike : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject effect;
    /// <summary>
    /// Captured once when the cast completes, so a later change of target in the interaction
    /// manager does not redirect this strike.
    /// </summary>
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
        // plan is the cast time measured from startTime; the check repeats every frame until it
        // passes.
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffect;
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to strike; the hero recovers.
            if (_target == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            // The effect is created under the shared effect root and then moved onto the target's
            // body position.
            effect = MainGameProp.Inst.CreatEffect("baoji2", MainGameProp.Inst.effect.transform, 1f);
            effect.transform.position = _target.body.position;
        }
    }

    //命中
    private void TakeEffect()
    {
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }

    private void TakeEffectContinue()
    {
    }

    //硬直
    private void FHR()
    {
        if(Time.time - startTime > plan+fhr)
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
        base.OnDamageCalculation(0);
        // Base skill damage is doubled and then scaled by HP over MaxHp. For example, 50 base
        // damage at 80 of 100 HP gives -(int)(50 * 2 * 0.8) = -80. The int cast truncates before
        // the sign is flipped.
        int hpChange = -(int)(DamageCalculate(skill,true)*2f* (InteractionManager.Inst.follow.HP /
            InteractionManager.Inst.follow.MaxHp));
        _target.HPControl(hpChange, false, false, skill.releseEffect);
    }

    protected override bool OnConsumptionCalculation()
    {
        // Mana is spent only when the full cost is available; a false return leaves MP untouched.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }
        return false;
    }
}
