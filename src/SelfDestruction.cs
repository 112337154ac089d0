/*
 * Death skill that shows a round hint, waits plan seconds, spawns an explosion effect at the
 * monster and then damages the followed player once if they are closer than range. isRigidity is
 * cleared at start.
 */
using UnityEngine;

public class SelfDestruction : SkillDeadmanBase
{
    private MonsterSkill skill;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        isRigidity = false;
        skill = _skill;
        skillenum = skillEnum.deadmanDie;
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

    private void Conjure()
    {
        CreatHintRoundness(myAI.body.position);
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            //创建爆炸特效
            MainGameProp.Inst.CreatEffectMonster("boomself", myAI.transform.position, 1.5f);
            DamageCalculation();
            skillState = skillStateEnum.no;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        PlayerAI followAi = InteractionManager.Inst.follow;
        //体积范围判断
        if (followAi != null && Vector3.Distance(myAI.transform.position, followAi.transform.position) < range)
        {
            // Damage is ATK × DamageMagnification truncated to int; this HPControl call passes no
            // side argument.
            followAi.HPControl(-(int)(myAI.ATK * skill.DamageMagnification));
        }
    }

}
