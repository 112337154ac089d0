/*
 * Gives the caster a timed damage buff and an invincibility buff, with an effect attached to its
 * body. OnUpdate dispatches on skillState each frame. Sing waits until the cast time plan has
 * passed, then applies both buffs, spawns the effect if needed and sets isTake. TakeEffect takes
 * both buffs off and pools the effect once plan plus duration has elapsed. GeneralAttack also
 * reads and recycles the public effect when a hit uses up the damage buff.
 */
using UnityEngine;

/// <summary>
/// 雷闪：使自己获得伤害加成与无敌状态，持续一段时间。
/// </summary>
public class Flash : SkillPlayerBase
{
    RoleSkill skill;
    public GameObject effect;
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
        // Runs after the switch whatever the state, so the buff timer keeps counting once the
        // state has moved on to FHR; the isTake guard keeps it idle otherwise.
        TakeEffect();
    }
    void Spotting()
    {

    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    /// <summary>
    /// 雷闪
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;
            // A new effect is made when there is none or when the stored one was deactivated, as
            // happens after GeneralAttack recycles it.
            if (effect == null)
            {
                effect = MainGameProp.Inst.CreatEffect("baoji", myAI.body.Find("effect"), 0);
            }
            else if (effect.activeSelf == false)
            {
                effect = MainGameProp.Inst.CreatEffect("baoji", myAI.body.Find("effect"), 0);
            }
            myAI.AddBuffComeRoleAI(Buffer.flash_damage);
            myAI.AddBuffComeRoleAI(Buffer.flash_invincible);
            isTake = true;
        }
    }

    void TakeEffect()
    {
        if (!isTake) return;
        // With plan 0.5 and duration 5, buffs applied at about 0.5 s are removed once more than
        // 5.5 s have passed since startTime.
        if (Time.time - startTime > plan + duration)
        {
            myAI.RemoveBuffer(Buffer.flash_invincible);
            myAI.RemoveBuffer(Buffer.flash_damage);
            ObjectPool.GetInstance().RecycleObj(effect);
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
    }

    protected override bool OnConsumptionCalculation()
    {
        // The check compares against the float cost but the int cast truncates the amount spent,
        // so expend 12.7 needs 12.7 MP and removes 12.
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
