/*
 * Snowball skill. Once plan elapses in sing, it takes a pooled "xueqiu" object from the pool and
 * records it as a SnowBallObj aimed at the followed target. Each update TakeEffect moves every
 * ball in flight toward its target. Within 1 unit the ball deals damage, applies iceslow, is
 * recycled and is stamped with its hit time. TakeEffectContinue drops each ball whose slow has
 * outlasted duration and removes the buff. isTake and isBuff gate both loops and clear when the
 * list empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnowBall : SkillPlayerBase
{
    /// <summary>
    /// One entry per cast. Several can coexist, and each stays until its slow expires.
    /// </summary>
    private List<SnowBallObj> snowBallObjs = new List<SnowBallObj>();
    private RoleSkill skill;
    /// <summary>
    /// World units moved per OnUpdate call, not scaled by Time.deltaTime.
    /// </summary>
    private float _speed = 0.3f;
    private bool isBuff = false;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        this.skill = _skill;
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
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            default:
                break;
        }

        // Both run outside the switch, so balls keep flying and slows keep expiring after the
        // state has moved on.
        TakeEffect();
        TakeEffectContinue();
    }


    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            // A target lost in the cast leaves nothing to throw at; the hero recovers.
            if (InteractionManager.Inst.follow.targetAI == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            //发射触发目标的雪球
            var asset = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "xueqiu");
            asset.transform.position = myAI.body.position;
            snowBallObjs.Add(new SnowBallObj(asset, -1, InteractionManager.Inst.follow.targetAI));
            isTake = true;
            skillState = skillStateEnum.FHR;
            Debug.Log(snowBallObjs.Count);
        }
    }
    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }
        for (int i = snowBallObjs.Count - 1; i >= 0; i--)
        {

            // Only balls still in flight. A hit ball has a null sbObj, so this check must come
            // before reading it.
            if (snowBallObjs[i].startTime == -1)
            {
                var ball = snowBallObjs[i];
                var item = snowBallObjs[i].sbObj;
                if (Vector3.Distance(ball._target.transform.position, item.transform.position) < 1)
                {
                    // Must be set before DamageCalculation, because OnDamageCalculation only hits
                    // flagged balls.
                    snowBallObjs[i].isCouldDamage = true;
                    DamageCalculation();
                    ObjectPool.GetInstance().RecycleObj(item);
                    snowBallObjs[i].sbObj = null;
                    isBuff = true;
                    // Moves the ball out of flight and starts the slow timer read by
                    // TakeEffectContinue.
                    snowBallObjs[i].startTime = Time.time;
                }
                else
                {
                    item.transform.LookAt(ball._target.transform);
                    item.transform.Translate(item.transform.forward * _speed, Space.World);
                }
            }
        }
        if (snowBallObjs.Count == 0)
        {
            isTake = false;
        }
    }
    private void TakeEffectContinue()
    {
        if (isBuff)
        {
            // Iterates backwards because entries are removed inside the loop.
            for (int i = snowBallObjs.Count - 1; i >= 0; i--)
            {
                var time = snowBallObjs[i].startTime;
                // A ball still in flight (-1) has no slow to end yet.
                if (time != -1 && Time.time - time > duration)
                {
                    if (snowBallObjs[i]._target != null)
                    {
                        snowBallObjs[i]._target.RemoveBuffer(Buffer.iceslow);
                    }
                    snowBallObjs.Remove(snowBallObjs[i]);
                }
            }
        }
        if (snowBallObjs.Count == 0)
        {
            isBuff = false;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        // Checks every ball, but only flagged ones take damage. The flag is cleared, so each ball
        // hits once.
        for (int i = 0; i < snowBallObjs.Count; i++)
        {
            if (snowBallObjs[i].isCouldDamage)
            {
                var target = snowBallObjs[i]._target;
                // DamageCalculate is truncated to int and negated, so HPControl lowers HP.
                target.HPControl(-(int)DamageCalculate(skill, true), false, false, skill.releseEffect);
                target.AddBuffComeRoleAI(Buffer.iceslow, duration);
                snowBallObjs[i].isCouldDamage = false;
                isBuff = true;
            }
        }
    }

    /// <summary>
    /// The cast proceeds only if MP covers skill.expend. The deduction is truncated, so expend 12.7
    /// needs MP 12.7 but takes 12.
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}

/// <summary>
/// Per-ball state. A startTime of -1 means in flight; any other value is the time of the hit.
/// </summary>
public class SnowBallObj
{
    public GameObject sbObj;
    public float startTime;
    public AIBase _target;
    public bool isCouldDamage;
    public SnowBallObj(GameObject obj, float time, AIBase target)
    {
        this.sbObj = obj;
        this.startTime = time;
        this._target = target;
    }
}
