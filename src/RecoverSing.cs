/*
 * Re-enabling skill. When the cast ends, it makes every other skill in the hero's skill list
 * clickable again, spawns the lijiyongchang effect under the caster's effect child and moves to
 * recovery. The work sits in OnDamageCalculation and runs through DamageCalculation, which Sing
 * calls once.
 */
using UnityEngine;

public class RecoverSing : SkillPlayerBase //再生咏唱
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

    void Spotting()
    {
        Debug.Log("????");
    }

    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Conjure()
    {
        skillState = skillStateEnum.sing;

    }


    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            DamageCalculation();
            // The anchor is found by name under the caster's own transform, not under its body.
            MainGameProp.Inst.CreatEffect("lijiyongchang", myAI.transform.Find("effect"), 1);
            skillState = skillStateEnum.FHR;
        }
    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {

    }
    /// <summary>
    /// 生效持续阶段
    /// </summary>
    void TakeEffectContinue()
    {

    }

    /// <summary>
    /// 僵直及后摇
    /// </summary>
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }

    void BreakSkill()
    {

    }
    /// <summary>
    /// 伤害计算
    /// </summary>
    protected override void OnDamageCalculation(float _atk)
    {
        // Skills are matched by skillID, so every skill that doesn't share this one's ID gets
        // isCanClick set to true. That includes buff skills that turned it off when made, such as
        // MagicSword, ManaSuck and RightSword, when they are in that list.
        foreach (SkillBase item in InteractionManager.Inst.follow.skillList)
        {
            if (item.skillID != skillID)
            {
                item.isCanClick = true;
            }
        }
    }

    /// <summary>
    /// 消耗计算
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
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
