/*
 * Passive skill in which the monster chases the followed player while dropping a trail of pooled
 * zones, and slows the player with iceslow while they are within range of any zone. Each frame,
 * TakeEffect expires zones older than 10 s, moves the monster and tests the zones. Every 0.3 s it
 * calls ToEffect, which drops a new zone once the body is more than range/3 from the newest one.
 * skillObj and skillObjTimes are parallel lists that must stay index-aligned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveDeceleration : SkillDeadmanBase
{
    List<GameObject> skillObj = new List<GameObject>();
    List<float> skillObjTimes = new List<float>();
    private MonsterSkill skill;
    private float skillTime;
    private bool isSlowing = false;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skillenum = skillEnum.deadmanPASV;
        skill = _skill;
        skillState = skillStateEnum.takeEffect;

        // Shows the trail object centred under the effect transform; OnSkillBreak hides it again.
        var rangeObj = myAI.Effect.Find("tuowei");
        rangeObj.localPosition = Vector3.zero;
        rangeObj.gameObject.SetActive(true);

    }

    protected override void OnUpdate()
    {
        TakeEffect();
    }

    private void Conjure()
    {
        myAI.SetSpeed(myAI.SpeedMax);

        skillState = skillStateEnum.sing;
    }

    private void ToEffect()
    {
        // Spacing rule: with range 9, a new zone drops only once the body is more than 3 units
        // from the last one.
        if (skillObj.Count == 0 || Vector3.Distance(myAI.body.position, skillObj[skillObj.Count - 1].transform.position) > range / 3)
        {
            GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "passive");
            skillObj.Add(obj);
            Vector3 bodyPosition = myAI.body.position;
            obj.transform.position = startVec3 = new Vector3(bodyPosition.x, 1, bodyPosition.z);
            // The zone sits at y = 1 and is scaled range wide on x and z.
            obj.transform.localScale = new Vector3(range, 0.01f, range);

            skillObjTimes.Add(Time.time);
        }
    }

    private void TakeEffect()
    {
        for (int i = skillObjTimes.Count - 1; i >= 0; i--)
        {
            float time = skillObjTimes[i];

            // Zones expire 10 s after creation, and the backward loop keeps lower indices valid
            // during removal.
            if (Time.time - time > 10)
            {
                skillObjTimes.Remove(time);
                RemoveObj(skillObj[i]);
            }
        }

        //移动
        PlayerAI follow = InteractionManager.Inst.follow;
        if (follow == null)
        {
            // Without a target the skill breaks, which clears the zones and the slow.
            SkillBreak();
            return;
        }

        myAI.AIMove(follow.transform.position);

        //判定技能范围内

        bool isInZone = false;
        for (int i = skillObj.Count - 1; i >= 0; i--)
        {
            GameObject obj = skillObj[i];
            // A zone counts when the player is within range of its centre, by full 3D distance.
            if (Vector3.Distance(follow.transform.position, obj.transform.position) < range)
            {
                isInZone = true;
                break;
            }
        }

        // isSlowing makes the slow be added once on entry and removed once on exit, instead of every
        // frame.
        if (isInZone)
        {
            if (!isSlowing)
            {
                isSlowing = true;
                follow.AddBuffComeDeadmanAI(Buffer.iceslow);
            }
        }
        else
        {
            if (isSlowing)
            {
                Debug.LogError("移除");
                follow.RemoveBuffer(Buffer.iceslow);
                isSlowing = false;
            }
        }

        // Throttles zone drops to one check every 0.3 s.
        if (Time.time - skillTime > 0.3f)
        {
            skillTime = Time.time;
            ToEffect();
        }

    }

    protected override void OnSkillBreak()
    {
        for (int i = skillObj.Count - 1; i >= 0; i--)
        {
            RemoveObj(skillObj[i]);
        }
        skillObjTimes.Clear();

        PlayerAI follow = InteractionManager.Inst.follow;

        if (follow != null)
        {
            // Only removes iceslow if this skill applied it.
            if (isSlowing)
            {
                follow.RemoveBuffer(Buffer.iceslow);
            }
        }

        var rangeObj = myAI.Effect.Find("tuowei");
        rangeObj.gameObject.SetActive(false);
    }


    private void RemoveObj(GameObject _obj)
    {
        skillObj.Remove(_obj);
        ObjectPool.GetInstance().RecycleObj(_obj, false);
    }
}
