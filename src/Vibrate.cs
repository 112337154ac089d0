/*
 * Shockwave that damages and pushes back nearby AIs. VibrateStruct pairs the AIs hit by one cast
 * with that cast's start time. When plan elapses, Sing takes the AIs from GetAtkAIs(5), stores
 * them, spawns a "zhandang" effect, damages each one and sets isTake. TakeEffect runs every
 * update. It pushes each stored target, except RoleID 16, away from the follow object for a short
 * window, then drops the record.
 */
using System.Collections.Generic;
using UnityEngine;
internal struct VibrateStruct
{
    public List<AIBase> Target;
    public float startTime;
    public VibrateStruct(List<AIBase> _list, float _startTime)
    {
        Target = _list;
        startTime = _startTime;
    }
}
public class Vibrate : SkillPlayerBase
{
    private RoleSkill skill;
    private List<AIBase> _MainTargets;
    private int lastTime = 0;
    private List<VibrateStruct> vList;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        this.skill = _skill;
        isRigidity = false;
        Debug.Log("不僵直不索敌");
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
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    private void Sing()
    {
        // Created on first use and kept, so records from several casts can pile up.
        if (vList == null)
        {
            vList = new List<VibrateStruct>();
        }
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;
            var list = InteractionManager.Inst.GetAtkAIs(5);
            // The record keeps the cast start, not the moment of impact, which the push window in
            // TakeEffect relies on.
            vList.Add(new VibrateStruct(list, startTime));
            MainGameProp.Inst.CreatEffect("zhandang", myAI.body.position);
            _MainTargets = list;
            DamageCalculation();
            isTake = true;
        }
    }
    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }
        // Iterates backwards because expired records are removed inside the loop.
        for (int i = vList.Count - 1; i >= 0; i--)
        {
            // Example: plan 0.5 keeps pushing until 0.8 s after the cast start, so about 0.3 s
            // after impact. At 25 units per second that is roughly 7.5 units.
            if ((Time.time - vList[i].startTime) < (plan + 0.3f))
            {
                foreach (var item in vList[i].Target)
                {
                    if (item.RoleID != 16)
                    {
                        var targetPos = item.body.transform.position;
                        // The direction is recomputed each step from the follow object's current
                        // position.
                        var initialPos = InteractionManager.Inst.follow.transform.position;
                        var vector = (targetPos - initialPos).normalized;
                        item.body.transform.position += vector * Time.deltaTime * 25;
                    }
                }
            }
            else
            {
                vList.Remove(vList[i]);
            }
        }
        if (vList.Count == 0)
        {
            isTake = false;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        foreach (var item in _MainTargets)
        {
            // The base hook runs once per target, before that target's HP is lowered.
            base.OnDamageCalculation(0);
            item.HPControl(-(int)DamageCalculate(skill, true), false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // The cast is allowed only if MP covers skill.expend. The truncated amount is deducted.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
