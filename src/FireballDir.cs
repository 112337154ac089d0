/*
 * Casts a fireball whose damage lands as an area burst at the reminder marker when the chant ends.
 * Sing waits plan seconds, plays the yanbao effect at the marker, calls DamageCalculation and
 * moves to FHR; the OnDamageCalculation override hits every AI within skill.radius of the marker.
 * TakeEffect, reached in the takeEffect state, flies a pooled fireObj from startPos and strikes
 * the first AI within one unit. It recycles the object on a hit or once it passes skill.range.
 */
using UnityEngine;

// 火球术
public class FireballDir : SkillPlayerBase
{
    private RoleSkill skill;
    private AIBase target;
    private GameObject fireObj;
    private Vector3 startPos;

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
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            Vector3 vec3 = InteractionManager.Inst.follow.reminders.transform.position;
            MainGameProp.Inst.CreatEffect("yanbao", vec3);

            DamageCalculation();

            skillState = skillStateEnum.FHR;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
            return;

        bool isBreak = false;
        // The step is 0.3 units per call with no Time.deltaTime, so travel speed follows the frame
        // rate.
        float fireballSpeed = 0.3f;
        if (Vector3.Distance(startPos, fireObj.transform.position) > skill.range)
        {
            isBreak = true;
        }
        else
        {
            fireObj.transform.Translate(fireObj.transform.forward * fireballSpeed);
        }

        var ais = InteractionManager.Inst.GetAtkAIs(1, fireObj.transform.position);
        if (ais.Count != 0)
        {
            target = ais[0];
            DamageCalculation();
            isBreak = true;
        }

        // A hit and an out-of-range result in the same call still recycle the object only once,
        // because both only set isBreak.
        if (isBreak)
        {
            ObjectPool.GetInstance().RecycleObj(fireObj);
            isTake = false;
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

    protected override void OnDamageCalculation(float _atk)
    {
        // Passes 0; the override ignores _atk and rebuilds the base value from
        // DamageCalculate(skill).
        base.OnDamageCalculation(0);
        float atk = DamageCalculate(skill);

        var deadLis = InteractionManager.Inst.GetAtkAIs(skill.radius, InteractionManager.Inst.follow.reminders.transform.position);
        for (int i = 0; i < deadLis.Count; i++)
        {
            // damage restarts from atk for each target, so the burning bonus never compounds: with
            // atk 100, a burning target takes 130 and the next plain one takes 100.
            float damage = atk;
            var dead = deadLis[i];
            if (dead.bufferList.Contains(Buffer.burning))
            {
                damage *= 1.3f;
            }
            dead.HPControl(-(int)damage, false, false, skill.releseEffect);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // The cost is taken only when MP covers it in full; otherwise false is returned and MP is
        // untouched.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
