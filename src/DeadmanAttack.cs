/*
 * Performs a monster's basic hit. After a conjure request it waits the role's atkTime, then
 * resolves one hit against the followed player if within range, with dodge chances raised by
 * debuffs on the attacker.
 */
using System;
using UnityEngine;

public class DeadmanAttack : SkillDeadmanBase
{
    private Deadman deadman;

    protected override void OnSkillStartBasic()
    {
        skillenum = skillEnum.deadmanBasics;
        // The attack range comes from MAgentRange and the cooldown from atkSpeed of the role's
        // Deadman entry.
        deadman = DeadmanReader.Lookup(myAI.RoleID);
        range = myAI.MAgentRange;
        CD = deadman.atkSpeed;
    }

    protected override void OnUpdate()
    {
        if (skillState == skillStateEnum.conjure)
        {
            skillState = skillStateEnum.sing;
            startTime = Time.time;
        }

        if (skillState == skillStateEnum.sing)
        {

            if (Time.time - startTime > deadman.atkTime)
            {
                DamageCalculation();
                skillState = skillStateEnum.no;
            }
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        AIBase player = InteractionManager.Inst.follow;
        if (player == null)
        {
            return;
        }
        if (Vector3.Distance(player.body.position, myAI.body.position) > range)
        {
            return;
        }

        float multi = 1;

        if (myAI.bufferList.Contains(Buffer.hitrate_down))
        {
            int cut = myAI.bufferList.Contains(Buffer.snake) ? 20 : 10;

            multi *= (1 - cut / 100f);
        }

        if (myAI.bufferList.Contains(Buffer.smoke_down))
        {
            multi *= 0.85f;
        }

        // Random.Range with int arguments returns 0 to 99, so the hit chance is multi. For
        // example, hitrate_down with snake plus smoke_down gives 0.8 × 0.85 = 0.68, so rolls of 68
        // to 99 dodge, a 32 percent miss chance.
        if (UnityEngine.Random.Range(0, 100) >= multi * 100f)
        {
            UIGameProp.Inst.GetBufferEffect(roleEnum.role, InteractionManager.Inst.follow.VertexUI, "roleDodge", 0, "roleDodge");
            return;
        }

        if (myAI != null)
        {
            player.HPControl(-(int)(_atk + myAI.ATK), IsOnMyLeft(myAI.body.position),false);
        }


    }



}
