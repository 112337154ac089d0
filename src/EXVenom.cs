/*
 * A passive boss skill that chases the followed player while leaving a trail of pooled pieces that
 * poison the player on contact. Every frame it drops pieces older than 10 seconds, moves toward
 * the player, and toggles venomWater when the player is within 3 units of any piece. At most every
 * 0.3 seconds it lays a new piece. skillObj and skillObjTimes are parallel lists kept in step by
 * index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EXVenom : SkillDeadmanBase
{

    private MonsterSkill skill;

    /// <summary>
    /// Time of the last placement check; checks run at most every 0.3 seconds.
    /// </summary>
    float skillTime;

    bool isPoisoned;

    private List<GameObject> skillObj = new List<GameObject>();

    private List<float> skillObjTimes = new List<float>();


    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skillenum = skillEnum.deadmanPASV;
        skill = _skill;
        skillState = skillStateEnum.takeEffect;

        // Enables the tuowei trail child at the effect origin. OnSkillBreak hides it again.
        Transform trail = myAI.Effect.Find("tuowei");
        trail.localPosition = Vector3.zero;
        trail.gameObject.SetActive(true);
    }


    protected override void OnUpdate()
    {
        TakeEffect();
    }




    /// <summary>
    /// 生成蛛网
    /// </summary>
    private void ToEffect()
    {

        // A piece is laid only when none exist or the boss is more than range/3 from the last one.
        // For example, with range 9 the boss must travel more than 3 units.
        if (skillObj.Count == 0 || Vector3.Distance(myAI.body.position, skillObj[skillObj.Count - 1].transform.position) > range / 3)
        {
            GameObject piece = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "passive");
            skillObj.Add(piece);

            Vector3 ve3 = myAI.body.position;

            // Pieces sit at height 1 over the boss's x and z, and startVec3 receives the same
            // point.
            piece.transform.position = startVec3 = new Vector3(ve3.x, 1, ve3.z);
            skillObjTimes.Add(Time.time);
        }


    }


    private void TakeEffect()
    {


        //处理掉己经过时间的蛛丝
        for (int i = skillObjTimes.Count - 1; i >= 0; i--)
        {
            float t = skillObjTimes[i];
            if (Time.time - t > 10f)
            {
                skillObjTimes.Remove(t);
                RemoveObj(skillObj[i]);
                continue;
            }
        }


        PlayerAI player = InteractionManager.Inst.follow;

        // Without a followed player, SkillBreak runs before any movement or poisoning.
        if (player == null)
        {
            SkillBreak();
            return;
        }


        myAI.AIMove(player.transform.position);

        bool isNear = false;

        for (int i = skillObj.Count - 1; i >= 0; i--)
        {
            if(Vector3.Distance(player.transform.position, skillObj[i].transform.position)<3)
            {
                isNear = true;
                break;
            }

        }

        // isPoisoned keeps venomWater added once on entry and removed once on exit.
        if (isNear)
        {
            if (!isPoisoned)
            {
                isPoisoned = true;
                player.AddBuffComeDeadmanAI(Buffer.venomWater);
            }
        }
        else
        {
            if(isPoisoned)
            {

                Debug.LogError("移除");
                player.RemoveBuffer(Buffer.venomWater);
                isPoisoned = false;
            }
        }


        if (Time.time - skillTime > 0.3f)
        {
            skillTime = Time.time;
            ToEffect();
        }


    }

    protected override void OnSkillBreak()
    {

        // Every piece goes back to the pool, and its time with it.
        for (int i = skillObj.Count - 1; i >= 0; i--)
        {
            RemoveObj(skillObj[i]);
        }
        skillObjTimes.Clear();

        PlayerAI player = InteractionManager.Inst.follow;
        if(player!=null&&isPoisoned)
        {
            player.RemoveBuffer(Buffer.venomWater);
        }

        myAI.Effect.Find("tuowei").gameObject.SetActive(false);

    }


    void RemoveObj(GameObject _obj)
    {
        skillObj.Remove(_obj);

        ObjectPool.GetInstance().RecycleObj(_obj);

    }

}
