/*
 * Heals over a short cast. Conjure moves straight to sing, and Sing waits more than plan seconds
 * after startTime before applying the heal through DamageCalculation. It then hands off to the
 * shared recovery and wait steps.
 */
using UnityEngine;

/// <summary>
/// 牧师治疗术：治疗自己一小段生命。
/// </summary>
public class Iatrotechnics:SkillPlayerBase
{
    RoleSkill skill;
    /// <summary>
    /// skill is read only for its MP cost, expend.
    /// </summary>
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
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
            default:
                break;
        }
    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    void Sing()
    {
        // Logs elapsed cast time each frame until the cast completes.
        Debug.Log(Time.time - startTime + ":" + plan + myAI.isRigidity.ToString());
        // With plan 1.0 and startTime 10.0, the heal fires on the first frame after time 11.0.
        if (Time.time - startTime > plan)
        {
            DamageCalculation();
            skillState = skillStateEnum.FHR;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        Debug.Log("治疗术");
        // The heal is a flat 30 HP to the follow role. The skill table values are not used.
        InteractionManager.Inst.follow.HPControl(30);
        // The effect appears on myAI's "effect" child, while the HP goes to the follow role.
        MainGameProp.Inst.CreatEffect("zhiliaoshu", myAI.transform.Find("effect"), 1);
    }

    protected override bool OnConsumptionCalculation()
    {
        // MP equal to the cost is enough. The cost is truncated to int before it is deducted.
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
