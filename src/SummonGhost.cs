/*
 * Active summon skill. Conjure shows the callXunli effect, and sing hides it after plan seconds.
 * takeEffect then spawns (int)skill.ReleseRange AIs with ID 17 at the forward point flattened to y
 * = 0 and marks each GhostAI as divided. FHR waits ReleseDelay before going idle, and OnSkillBreak
 * only hides the effect.
 */
using UnityEngine;

public class SummonGhost : SkillDeadmanBase
{
    private MonsterSkill skill;
    GameObject effect;
    private float fhrTime;


    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
        startTime = Time.time;
        // Looked up once and hidden until a cast; the effect transform must have a child with this
        // name.
        effect = myAI.Effect.Find("callXunli").gameObject;
        effect.SetActive(false);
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
                FHR();
                break;
            default:
                break;
        }
    }

    private void Conjure()
    {
        effect.SetActive(true);
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            effect.SetActive(false);

            skillState=skillStateEnum.takeEffect;
        }
    }

    private void TakeEffect()
    {
        Vector3 forwardPosition = myAI.Forward.position;
        forwardPosition.y = 0;
        int minionID = 17;

        try
        {
            for (int i = 0; i < (int)skill.ReleseRange; i++)
            {
                MapManager.Inst.CreatDeadmanAI(forwardPosition, minionID, myAI.MosterMulti).GetComponent<GhostAI>().isDivided = true;
            }
        }
        catch
        { }

        // Recovery is timed from the moment of spawning.
        fhrTime = Time.time;
        skillState = skillStateEnum.FHR;
    }

    private void FHR()
    {
        if (Time.time - fhrTime > skill.ReleseDelay)
        {
            skillState = skillStateEnum.no;
        }
    }

    protected override void OnSkillBreak()
    {
        effect.SetActive(false);
    }

}
