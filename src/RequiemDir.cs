/*
 * Casts a requiem that halves the current HP of every AI within skill.radius of the reminder
 * marker. Sing waits plan seconds, spawns the anhunqu effect there laid flat, and moves to
 * takeEffect. On the next update TakeEffect runs DamageCalculation once and moves to FHR.
 */
using UnityEngine;

// 安魂曲
public class RequiemDir : SkillPlayerBase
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
            case skillStateEnum.no:
                break;
        }
    }

    private void Spotting()
    {

    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffect;
            var go = MainGameProp.Inst.CreatEffect("anhunqu", InteractionManager.Inst.follow.reminders.transform.position, 2);
            // Rotating 90 degrees about X lays the effect flat on the ground.
            go.transform.localEulerAngles = new Vector3(90, 0, 0);
        }
    }

    private void TakeEffect()
    {
        DamageCalculation();
        // Leaving takeEffect right away makes the damage apply only once per cast.
        skillState = skillStateEnum.FHR;
    }

    private void TakeEffectContinue()
    {

    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }

    }

    private void BreakSkill()
    {

    }

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);

        var deadLis = InteractionManager.Inst.GetAtkAIs(skill.radius, InteractionManager.Inst.follow.reminders.transform.position);

        for (int i = 0; i < deadLis.Count; i++)
        {
            var dead = deadLis[i];
            // Damage is half the target's current HP, truncated: HP 101 loses 50 and keeps 51,
            // while HP 1 gives 0 damage.
            dead.HPControl(-(int)((dead.HP * 0.5f)), false, false, skill.releseEffect);
        }
    }
    protected override bool OnConsumptionCalculation()
    {
        // MP is spent only when it covers skill.expend in full; otherwise the cast is refused.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
