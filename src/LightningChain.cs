/*
 * Throws a lightning ball from the caster at the hero's target. The ball flies to the target,
 * strikes it, then hops to another enemy found around the one it struck, for at most five strikes.
 * Sing makes each ball as an LChainObj in lcs and raises isTake, and OnUpdate then calls
 * TakeEffect every frame. TakeEffect moves the balls, detects contact and calls DamageCalculation.
 * OnDamageCalculation handles only a ball whose isCouldDamage flag was just raised: it deals
 * damage, then picks the ball's next target or drops the ball back into the object pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One flying ball: its pooled effect object, the enemy it flies to, the AI it last struck, its
/// strike count and the times of its last strike.
/// </summary>
class LChainObj
{
    public GameObject lc;
    public AIBase _target;
    /// <summary>
    /// At launch this is the hero; after each strike it is the struck enemy, around which the next
    /// target is searched.
    /// </summary>
    public AIBase pre_target;
    public Vector3 _targetPos;
    /// <summary>
    /// Strikes so far; at 5 the ball stops moving and is recycled waitTimeLimit seconds after the
    /// last strike.
    /// </summary>
    public int atkTime;
    public float takeTime;
    public float waitTime;
    /// <summary>
    /// Raised by TakeEffect right before DamageCalculation so that OnDamageCalculation can tell
    /// which ball touched its target.
    /// </summary>
    public bool isCouldDamage;



    /// <summary>
    /// 索敌
    /// </summary>
    public LChainObj(GameObject lc, AIBase _target, AIBase pre_target, int atkTime, float takeTime)
    {
        this.lc = lc;
        this._target = _target;
        _targetPos = this._target.transform.position;
        this.pre_target = pre_target;
        this.atkTime = atkTime;
        this.takeTime = takeTime;
        waitTime = 0;
        isCouldDamage = false;
    }

    public void SetAtkTime(int atktime)
    {
        Debug.Log(atkTime);
        atkTime = atktime;
        Debug.Log(atkTime);
    }

    public AIBase Set_target(AIBase _target)
    {
        this._target = _target;
        return this._target;
    }
    public AIBase Setpre_target(AIBase pre_target)
    {
        this.pre_target = pre_target;
        return this.pre_target;
    }

    public void SetTakeTime(float time)
    {
        this.takeTime = time;
    }

    public void SetWaitTime(float time)
    {
        this.waitTime = time;
    }
}
public class LightningChain : SkillPlayerBase
{
    RoleSkill skill;
    float takeTimeLimit = 0.1f;
    /// <summary>
    /// World units moved per frame; it is not scaled by Time.deltaTime.
    /// </summary>
    float _speed = 0.7f;
    List<LChainObj> lcs;
    float waitTimeLimit = 1f;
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
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;

        }
        // Runs in every state, so balls keep flying after the skill has moved on to FHR or no; in
        // the takeEffect state it runs twice a frame.
        TakeEffect();
    }

    void Conjure()
    {
        skillState = skillStateEnum.sing;
        // Made on the first cast and then kept, so balls from earlier casts can still be in
        // flight.
        if (lcs == null)
            lcs = new List<LChainObj>();
    }
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;
            // Raised before the null check; if no ball is made and none is in flight, TakeEffect
            // finds lcs empty and lowers it again.
            isTake = true;
            AIBase _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to chain to.
            if (_target == null)
            {
                return;
            }
            AIBase pre_target = InteractionManager.Inst.follow;
            GameObject lc = MainGameProp.Inst.CreatEffect("leiqiu", myAI.body.position, 0);
            lc.SetActive(true);
            // takeTime starts 0.3 s back, past the 0.1 s takeTimeLimit, so the new ball moves in
            // the same frame through the TakeEffect call after the switch.
            lcs.Add(new LChainObj(lc, _target, pre_target, 0, Time.time - 0.3f));
        }
    }
    void TakeEffect()
    {
        if (!isTake)
            return;
        for (int j = lcs.Count - 1; j >= 0; j--)
        {
            LChainObj ball = lcs[j];
            if (ball._target == null)
            {
                ObjectPool.GetInstance().RecycleObj(ball.lc);
                lcs.Remove(ball);
                continue;
            }
            // Five strikes done: waitTime was set at the fifth, so the ball is recycled once
            // waitTimeLimit (1 s) has passed since then.
            if (ball.atkTime >= 5)
            {
                if (Time.time - ball.waitTime >= waitTimeLimit)
                {
                    ObjectPool.GetInstance().RecycleObj(ball.lc);
                    lcs.Remove(ball);
                }
                continue;
            }
            if (Time.time - ball.takeTime <= takeTimeLimit)
                continue;
            if (ball.atkTime < 5)
            {
                Debug.Log(Vector3.Distance(ball.lc.transform.position, ball._target.transform.position));
                // A gap of at most 0.35 units counts as a strike; otherwise the ball turns to the
                // target's body and steps _speed along its forward.
                if (Vector3.Distance(ball.lc.transform.position, ball._target.transform.position) <= 0.35f)
                {
                    // The flag lets OnDamageCalculation pick this ball; it clears it again.
                    ball.isCouldDamage = true;
                    DamageCalculation();
                    ball.atkTime++;
                    ball.takeTime = Time.time;
                    ball.waitTime = Time.time;
                }
                else
                {
                    if (lcs[j]._target == null)
                    {
                        ObjectPool.GetInstance().RecycleObj(lcs[j].lc);
                        lcs.Remove(lcs[j]);
                        return;
                    }
                    ball.lc.transform.LookAt(lcs[j]._target.body);
                    ball.lc.transform.Translate(lcs[j].lc.transform.forward * _speed, Space.World);
                }
            }
        }
        if (lcs.Count == 0)
        {
            isTake = false;
        }
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {

        Debug.LogError("雷电索引！！！！！！！！！");
        for (int i = lcs.Count - 1; i >= 0; i--)
        {
            if (lcs[i].isCouldDamage)
            {
                lcs[i].isCouldDamage = false;
                lcs[i].Setpre_target(lcs[i]._target);
                float atk = DamageCalculate(skill);
                lcs[i]._target.HPControl(-(int)atk, false, false, skill.releseEffect);
                base.OnDamageCalculation(0);
                // The struck enemy's object and skill.range go to GetAtkAI for the next target; a
                // null result ends this ball.
                AIBase _target = InteractionManager.Inst.GetAtkAI(lcs[i].pre_target.gameObject, skill.range);
                Debug.Log((_target == lcs[i]._target));
                if (_target == null)
                {
                    Debug.LogError("周围没敌人");
                    ObjectPool.GetInstance().RecycleObj(lcs[i].lc);
                    lcs.Remove(lcs[i]);
                    return;
                }
                lcs[i].Set_target(_target);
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
