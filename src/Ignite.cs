/*
 * Sets targets on fire: after the cast time, the hero's current target gets the burning buff, an
 * attached effect and one direct hit. ignites keeps one IgniteObj per burning target. Recasting on
 * a target already in the list refreshes its start time and keeps its effect. TakeEffect runs
 * every frame, and once skill.duration has passed since a target's latest cast it recycles the
 * effect, removes burning and drops the entry. isTake clears when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 点燃术：制造一大团火花，这个火花能够附着到目标身体上，持续一段时间，并造成火焰伤害。
/// </summary>
struct IgniteObj
{
    /// <summary>
    /// One burning target: its effect object, the time of the latest cast on it, and the target
    /// itself.
    /// </summary>
    public GameObject ignite;
    public float startTime;
    public AIBase deadman;
    public IgniteObj(GameObject ignite,float time,AIBase aIBase)
    {
        this.ignite = ignite;
        startTime = time;
        deadman = aIBase;
    }
}
public class Ignite : SkillPlayerBase
{
    RoleSkill skill;
    
    int IgniteTime;
    /// <summary>
    /// Burning targets, matched by reference against the current target in Sing.
    /// </summary>
    List<IgniteObj> ignites;
    AIBase _target;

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
            default:
                break;
        }
        TakeEffect();
    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
        if (ignites == null)
        {
            ignites = new List<IgniteObj>();
        }
    }
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to ignite; the hero recovers.
            if (_target == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            bool isHave = false;
            for (int i = ignites.Count - 1; i >= 0; i--)
            {
                Debug.Log(ignites[i].deadman == _target);
                if (ignites[i].deadman == _target)
                {                    
                    // IgniteObj is a struct, so the list holds copies; the entry is replaced whole
                    // to refresh its time.
                    ignites[i] = new IgniteObj(ignites[i].ignite, startTime,_target);
                    isHave = true;
                    break;
                }                
            }
            if (!isHave)
            {
                GameObject go = MainGameProp.Inst.CreatEffect("dianran", _target.body.Find("effect"), 0);
                ignites.Add(new IgniteObj(go, startTime, _target));
            }            
            // Burning is added on every cast, a refresh included.
            _target.AddBuffComeRoleAI(Buffer.burning);
            // The immediate hit comes once per cast; the buff carries any further burning.
            DamageCalculation();
            isTake = true;
            skillState = skillStateEnum.FHR;
        }
    }
    void TakeEffect()
    {
        if (!isTake) return;
        for (int i = ignites.Count - 1; i >= 0; i--)
        {
            // Each entry expires on its own: a cast at 20 with duration 6 is removed after 26.
            if (Time.time - ignites[i].startTime > skill.duration)
            {
                ObjectPool.GetInstance().RecycleObj(ignites[i].ignite);
                // The null check on the stored target guards the buff removal; the effect is
                // recycled either way.
                if (ignites[i].deadman != null)
                {
                    ignites[i].deadman.RemoveBuffer(Buffer.burning);
                }
                ignites.Remove(ignites[i]);
            }
        }
        if (ignites.Count == 0)
        {
            isTake = false;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        // Damage goes to the follow target read at this moment, not to _target.
        AIBase target = InteractionManager.Inst.follow.targetAI;
        if (target != null)
        {
            float hurts = DamageCalculate(skill, true);
            base.OnDamageCalculation(0);
            target.HPControl(-(int)hurts, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP is taken only when the caster has at least the cost, and the amount taken is
        // truncated to int.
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
