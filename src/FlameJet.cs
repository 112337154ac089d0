/*
 * Runs a monster flame breath. Conjure faces the followed player and shows a sector hint. Sing
 * waits out the wind-up, then places a pooled fire effect and aims it forward through the counter
 * helper. Until plan + Duration, FHR checks each frame whether the target is inside a sector of
 * radius range around the monster's heading, dealing at most one hit per cast. OnSkillBreak
 * recycles the effect, destroys the counter and goes idle.
 */
using UnityEngine;

public class FlameJet : SkillDeadmanBase
{
    private MonsterSkill skill;
    /// <summary>
    /// Cleared in Conjure and set by the first hit, so FHR's repeated checks damage only once per
    /// cast.
    /// </summary>
    private bool hasHit = false;
    private GameObject effect;
    private GameObject counter;

    protected override void OnStartDeadman(MonsterSkill _skill)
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
        hasHit = false;

        if (counter == null)
        {
            counter = GameObject.Instantiate(Resources.Load("Prefabs/Item/counter") as GameObject);
            counter.transform.SetParent(myAI.Effect);

        }

        myAI.anim.SetInteger("state", 0);
        skillState = skillStateEnum.sing;
        // Requires InteractionManager.Inst.follow to be set when the cast begins; the body turns
        // toward it.
        myAI.body.LookAt(InteractionManager.Inst.follow.body);
        CreateHintSector(myAI.transform.position);
    }
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;
            effect = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "fire");
            effect.transform.SetParent(myAI.Effect);
            effect.transform.localPosition = new Vector3(0, -0.4f, 1.9f);
            // The counter shares the fire's local x and y but sits further along z, so LookAt aims
            // the effect straight ahead.
            counter.transform.localPosition = new Vector3(0, -0.4f, 5);
            effect.transform.LookAt(counter.transform);

            myAI.anim.SetInteger("state", 1002);
        }
    }

    private void TakeEffect()
    {
        //判断范围
        PlayerAI follow = InteractionManager.Inst.follow;
        if (follow == null)
        {
            SkillBreak();
            return;
        }

        if (hasHit)
        {
            return;
        }

        Transform target = follow.body;
        // Heading is the facing's angle from world forward, mirrored onto 0–360 when pointing
        // toward negative x; for example, facing (-1,0,0) gives 90, then 270.
        Vector3 forward = myAI.Forward.position - myAI.body.position;
        float heading = Vector3.Angle(forward, Vector3.forward);
        if (forward.x < 0)
        {
            heading = 360 - heading;
        }
        // 30 is passed as the angle argument to PointInSector, centred on the monster with radius
        // range.
        if (PointInSector(myAI.transform.position, range, heading, 30, target.position))
        {
            hasHit = true;
            DamageCalculation();
        }
    }


    private void FHR()
    {
        TakeEffect();
        // Damage checks run for the whole duration after the wind-up. hasHit limits them to a
        // single hit.
        if (Time.time - startTime > skill.Duration + plan)
        {
            // Normal completion also ends through OnSkillBreak, which recycles the effect and
            // destroys the counter.
            OnSkillBreak();
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        AIBase follow = InteractionManager.Inst.follow;
        if (follow == null)
        {
            return;
        }
        else
        {
            int ATK = (int)(myAI.ATK * skill.DamageMagnification);
            follow.HPControl(-ATK, IsOnMyLeft(follow.body.position));
        }
    }

    protected override void OnSkillBreak()
    {
        if (effect != null) ObjectPool.GetInstance().RecycleObj(effect, false);
        effect = null;
        myAI.anim.speed = 1;
        skillState = skillStateEnum.no;

        Destroy(counter);
        counter = null;
    }
}
