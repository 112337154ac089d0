/*
 * A fire circle placed at the follow's position that hits everything within 12.5 units of it about
 * once per second for five seconds. Sing takes the circle from the pool, places it, resets the
 * tick counter and enters recovery. TakeEffect runs every frame outside the switch. While isTake
 * is set, it fires a damage pass at each whole-second mark, then recycles the circle after plan+5
 * seconds.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 烈焰风暴
/// </summary>
public class FlameStrike : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject fireCircle;
    /// <summary>
    /// Number of ticks already dealt; it is also the offset in seconds of the next tick past plan.
    /// </summary>
    private int lastTime;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
        }

        TakeEffect();
    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            fireCircle = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "lieyanfengbao");
            fireCircle.SetActive(true);
            // The circle is placed where the follow stands when the cast ends and stays there.
            fireCircle.transform.position = InteractionManager.Inst.follow.transform.position;
            lastTime = 0;
            isTake = true;
            skillState = skillStateEnum.FHR;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }

        if (Time.time - startTime < 5 + plan)
        {
            // Ticks fire once elapsed time passes plan+0, plan+1 and so on up to plan+4, giving up
            // to five ticks. At most one fires per frame, so a long frame delays a tick rather
            // than merging ticks.
            if (Time.time - startTime > lastTime + plan)
            {
                DamageCalculation();
                lastTime += 1;
            }
        }
        else
        {
            ObjectPool.GetInstance().RecycleObj(fireCircle);
            isTake = false;
        }

        return;
    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            isRigidity = false;
        }

        // The skill ends only after the circle is gone and rigidity has cleared.
        if (!isTake)
        {
            if (!isRigidity)
            {
                skillState = skillStateEnum.no;
            }
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        float rangeAI = 12.5f;
        List<AIBase> lis = InteractionManager.Inst.GetAtkAIs(rangeAI, fireCircle.transform.position);
        // The base step runs only when at least one AI is in range.
        if (lis.Count != 0)
        {
            base.OnDamageCalculation(0);
        }

        foreach (var aI in lis)
        {
            float value = DamageCalculate(skill);
            //数值浮动

            if (lastTime != 0)
            {
                value = Fluctuate(InteractionManager.Inst.follow.ATK);
            }

            aI.HPControl(-(int)value, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP covers the cost or the skill fails without spending.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
