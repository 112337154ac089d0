/*
 * Passive skill that spawns minions in a loop. After each wait of plan seconds, it creates
 * (int)skill.ReleseRange AIs with ID 5 at the forward point and marks each GroundDemonAI as
 * divided, then returns to sing.
 */
using UnityEngine;

public class SummonDemons : SkillDeadmanBase
{
    private MonsterSkill skill;
    private float fhrTime;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
        startTime = Time.time;

        skillenum = skillEnum.deadmanPASV;
        skillState = skillStateEnum.sing;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
        }
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            // Resetting startTime on leaving sing restarts the next wait, so spawns repeat roughly
            // every plan seconds.
            startTime = Time.time;

            skillState = skillStateEnum.takeEffect;
        }
    }

    private void TakeEffect()
    {
        Vector3 forwardPosition = myAI.Forward.position;
        // The spawn point is the forward marker flattened to y = 0.
        forwardPosition.y = 0;
        int minionID = 5;

        try
        {
            // ReleseRange is truncated to the spawn count; for example, 2.7 gives 2.
            for (int i = 0; i < (int)skill.ReleseRange; i++)
            {
                MapManager.Inst.CreatDeadmanAI(forwardPosition, minionID, myAI.MosterMulti).GetComponent<GroundDemonAI>().isDivided = true;
            }
        }
        catch
        { }

        skillState = skillStateEnum.sing;
    }

}
