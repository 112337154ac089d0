/*
 * Plays a melee arc skill as a frame-driven state machine: conjure turns the caster toward the
 * marker and moves to sing; sing waits until plan seconds have passed since startTime, spawns the
 * arc effect on the caster and moves to takeEffect; takeEffect deals damage once and hands over to
 * FHR recovery. Damage goes to every target GetAtkAIs returns for the skill's range, and mana is
 * checked and spent through OnConsumptionCalculation.
 */
using UnityEngine;

// 半月斩
public class HalfmoonSlash : SkillPlayerBase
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
            case skillStateEnum.breakSkill:
            case skillStateEnum.takeEffectContinue:
                WaitTakeRole();
                break;
        }
    }

    private void Conjure()
    {
        Debug.LogError("释放半月斩");
        skillState = skillStateEnum.sing;
        myAI.body.LookAt(InteractionManager.Inst.follow.reminders.transform.position);
    }
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            var go = MainGameProp.Inst.CreatEffect("zuozhan", myAI.body, 2);
            // Lays the effect flat and rotates it 90 degrees from the caster's facing so the arc
            // lines up with the swing.
            go.transform.eulerAngles = new Vector3(90, myAI.transform.eulerAngles.y + 90,0);

            skillState = skillStateEnum.takeEffect;
        }
    }
    private void TakeEffect()
    {
        // Damage is dealt once and the state moves straight to recovery, so this can never hit
        // twice.
        DamageCalculation();
        skillState = skillStateEnum.FHR;
    }

    protected override void OnDamageCalculation(float _atk)
    {
        // Targets are gathered once per hit, but DamageCalculate(skill) is evaluated again for
        // each target, so every enemy in the list takes its own computed amount.
        var deadLis = InteractionManager.Inst.GetAtkAIs(skill.range, 32, "");

        // Targets with zero HP still pass this check and are hit.
        for (int i = deadLis.Count - 1; i >= 0; i--)
        {
            var dead = deadLis[i];
            if (dead.HP >= 0)
            {
                dead.HPControl(-(int)DamageCalculate(skill));
            }
        }

    }

    private void FHR()
    {
        // Rigidity ends after plan plus fhr seconds, and the animation returns to Run or Idle
        // depending on whether the player is moving; the state resets to no only once nothing is
        // in flight and rigidity is off.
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
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
