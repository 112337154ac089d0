/*
 * Throws a pooled knife from the caster toward the hero's current target and damages that target
 * when the knife arrives. Sing waits for the cast time plan, then takes the knife from the pool,
 * aims it, sets isTake and moves to FHR. From then on, TakeEffect runs every frame from OnUpdate
 * whatever the state, steering and moving the knife until it ends. When the knife ends, TakeEffect
 * calls DamageCalculation, recycles the knife and clears isTake. The target is read again from
 * InteractionManager.Inst.follow on every frame, so a change of target in flight redirects the
 * knife.
 */
using UnityEngine;

/// <summary>
/// 飞刀：掷出一把飞向目标的飞刀，命中时造成伤害。
/// </summary>
public class FlyKnife : SkillPlayerBase
{
    RoleSkill skill;
    /// <summary>
    /// The single knife in flight; a recast before it ends replaces this reference.
    /// </summary>
    GameObject flyKnife;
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
    }
    /// <summary>
    /// 飞刀
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            flyKnife = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "feidao");
            flyKnife.transform.position = myAI.body.position;
            AIBase curTarget = InteractionManager.Inst.follow.targetAI;
            if (curTarget!=null)
            {
                flyKnife.transform.LookAt(curTarget.transform.position); 
            }
            else
            {
                // With no target the knife faces the caster's child named "forward".
                flyKnife.transform.LookAt(myAI.transform.Find("forward"));
            }
            skillState = skillStateEnum.FHR;
            isTake = true;
        }
    }

    void TakeEffect()
    {
        if (!isTake) return;
        AIBase curTarget = InteractionManager.Inst.follow.targetAI;
        bool isEnd = false;
        // Step in world units per frame, not per second, so flight speed follows the frame rate.
        float speed = 0.3f;
        if (curTarget == null)
        {
            // Without a target the knife flies straight and ends once 1.3 s have passed since the
            // cast finished, that is after startTime + plan + 1.3.
            if (Time.time - startTime - plan>1.3f)
            {
                isEnd = true;
            }
            else
            {
                flyKnife.transform.Translate(flyKnife.transform.forward * speed, Space.World);
            }
        }
        else
        {
            // Coming within 1 unit of the target counts as a hit; until then the knife turns to
            // the target each frame, so it homes.
            if (Vector3.Distance(curTarget.transform.position,flyKnife.transform.position)<1)
            {
                isEnd = true;
            }
            else
            {
                flyKnife.transform.LookAt(curTarget.transform);
                flyKnife.transform.Translate(flyKnife.transform.forward * speed, Space.World);
            }                           
        }
        if (isEnd == true)
        {
            DamageCalculation();
            ObjectPool.GetInstance().RecycleObj(flyKnife);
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
        base.OnDamageCalculation(0);
        AIBase target = InteractionManager.Inst.follow.targetAI;
        // Damage comes from DamageCalculate for the skill row and is applied only if a follow
        // target exists now, so a knife that timed out with no target deals nothing; 37.9 is
        // truncated to 37.
        float hurts = DamageCalculate(skill, true);
        if (target != null)
        {
            target.HPControl(-(int)hurts, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP is spent only when the caster has at least the cost; otherwise the cast is refused
        // with false.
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
