/*
 * Dart skill with no recovery phase: conjure passes to sing, which waits out plan, calls
 * DamageCalculation once and sets state no. OnDamageCalculation here only logs, and a cast needs
 * skill.expend MP.
 */
using UnityEngine;

public class PoisonDart : SkillPlayerBase   // 毒镖
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {

        skill = _skill;
        // This is the skill's own isRigidity field, set when the skill is made, not the caster's
        // myAI.isRigidity.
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
        }
    }

    void Conjure()
    {

        skillState = skillStateEnum.sing;
    }
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            DamageCalculation();
            skillState = skillStateEnum.no;
        }
    }


    protected override void OnDamageCalculation(float _atk)
    {
        Debug.Log("毒镖");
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
