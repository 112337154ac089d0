/*
 * Drops a smoke effect and, for duration after the cast, keeps Buffer.smoke_down on the enemies
 * inside skill.range of the point where the hero stood when the cast ended. Sing takes the pooled
 * smoke, records releasePos and raises isTake, and OnUpdate then runs TakeEffect every frame.
 * TakeEffect calls DamageCalculation until plan + duration; after that it returns the smoke to the
 * pool and strips the buff from the last set of enemies. OnDamageCalculation compares each frame's
 * enemies with _Targets, the set from the frame before, so an enemy that leaves the area loses the
 * buff.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Outflank : SkillPlayerBase    //宇慧
{
    RoleSkill skill;
    GameObject smoke;
    List<AIBase> _Targets = new List<AIBase>();
    Vector3 releasePos;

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

    void Spotting()
    {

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
            smoke = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "yuhui");
            smoke.transform.position = myAI.body.position;

            skillState = skillStateEnum.FHR;

            // The area centre is the position of InteractionManager.Inst.follow, fixed here, while
            // the smoke is placed at the caster's body.
            releasePos = InteractionManager.Inst.follow.body.position;
            isTake = true;
        }


    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {
        if (!isTake) return;
        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else
        {
            ObjectPool.GetInstance().RecycleObj(smoke);
            isTake = false;
            if (_Targets.Count != 0)
            {
                foreach (AIBase item in _Targets)
                {
                    if (item == null)
                        continue;
                    item.RemoveBuffer(Buffer.smoke_down);
                }
            }
        }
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
        }
        // State no is reached only after the smoke has ended and the caster's rigidity has
        // cleared.
        if (!isTake && !myAI.isRigidity)
        {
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
        // Enemies in the previous set but not in this one lose the buff, and every enemy now in
        // range gets AddBuffComeRoleAI again, each frame. For example, A and B are inside, then B
        // walks out: B loses smoke_down and _Targets becomes [A].
        List<AIBase> _Atkers = InteractionManager.Inst.GetAtkAIs(skill.range, releasePos);

        if (_Targets.Count > 0)
        {
            foreach (AIBase item in _Targets.Except(_Atkers))
            {
                item.RemoveBuffer(Buffer.smoke_down);
            }
        }
        _Targets = _Atkers;

        foreach (AIBase item in _Targets)
        {
            item.AddBuffComeRoleAI(Buffer.smoke_down);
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
