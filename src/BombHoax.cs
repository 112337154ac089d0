/*
 * Drives a player skill that sets off a delayed blast at the marked point. OnUpdate runs one state
 * step per frame. Conjure records the marker position and turns the body toward it. Sing waits
 * until plan seconds have passed since startTime, and then TakeEffect spawns the effect, runs
 * damage and moves to FHR. Damage goes through OnDamageCalculation, which scans the pool around
 * the stored point. The skill's MP cost is checked and spent by OnConsumptionCalculation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 爆炸糖
/// </summary>
public class BombHoax : SkillPlayerBase
{
    private RoleSkill skill;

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
    }

    /// <summary>
    /// 聚能
    /// </summary>
    private void Conjure()
    {
        Debug.LogError("释放爆炸糖");
        skillState = skillStateEnum.sing;
        // The blast point is fixed here, so a marker that moves during Sing does not change where
        // TakeEffect detonates.
        startVec3 = InteractionManager.Inst.follow.reminders.transform.position;
        myAI.body.LookAt(startVec3);
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffect;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        MainGameProp.Inst.CreatEffectMonster("boomself", startVec3, 1.5f);
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }
    protected override void OnDamageCalculation(float _atk)
    {
        // Walks the pool from the end. A target counts only if its HP is above 0, its roleState is
        // deadman and its body is strictly within 3 units of startVec3. A target 2.9 units away
        // takes the full hit; one exactly 3.0 away takes nothing.
        List < AIBase > around = InteractionManager.Inst.PlayerObjsPool;
        for(int a=InteractionManager.Inst.PlayerObjsPool.Count-1;a>=0;a--)
        {
            AIBase player = around[a];
            if (player.HP > 0 && player.roleState == roleEnum.deadman)
            {
                if (Vector3.Distance(player.body.position, startVec3) < 3f)
                {
                    player.HPControl(-(int)DamageCalculate(skill, true), false);
                }
            }
        }
    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            if (InteractionManager.Inst.isMove)
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run, false);
            }
            else
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle, false);
            }
        }
        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }
    

    protected override bool OnConsumptionCalculation()
    {
        // MP is spent only when there is enough. With MP 20 and expend 25, nothing is deducted and
        // false is returned.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }

}
