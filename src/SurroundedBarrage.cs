/*
 * Fires three rounds of projectiles, one along each child of an ejector object, with a random
 * rotation for each round. Conjure creates or reuses the ejector, rotates it and draws rectangle
 * hints for its first four children. Sing waits out the wind-up and fires the first round, then
 * takeEffectContinue fires one more round each second until skillNum runs out, and FHR waits until
 * fhr from startTime. TakeEffect runs every frame in every state, moving projectiles and removing
 * them on range, collision or a hit; the skill turns idle once none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class SurroundedBarrage : SkillDeadmanBase
{
    List<Butter> butterList = new List<Butter>();
    private MonsterSkill skill;
    /// <summary>
    /// Created once and kept across casts; its children set the projectile directions.
    /// </summary>
    private GameObject ejector;

    private float skillTime;
    private int skillNum;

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
            case skillStateEnum.takeEffectContinue:
                TakeEffectContinue();
                break;
            case skillStateEnum.FHR:
                FHR();
                break;
            case skillStateEnum.takeEffect:
                // Once the last projectile is gone the skill is idle again.
                if (butterList.Count <= 0)
                {
                    skillState = skillStateEnum.no;
                }
                break;
        }

        TakeEffect();
    }

    private void Conjure()
    {
        //创造弹射器
        if(ejector==null)
        {
            ejector = GameObject.Instantiate(Resources.Load("Prefabs/Item/ejector") as GameObject);
            ejector.transform.SetParent(myAI.Effect);
            ejector.transform.localPosition = Vector3.zero;
        }
        // Slerp with t = 1 yields the target exactly, so this sets a random yaw between 0 and 360
        // degrees.
        ejector.transform.rotation = Quaternion.Slerp(ejector.transform.rotation, Quaternion.Euler(0, Random.Range(0f, 360), 0), 1);
        //创造提示框

        int count = 0;
        foreach (Transform item in ejector.transform)
        {
            count++;
            // Only the first four children get a hint, since count is incremented before the test.
            if (count < 5)
            {
                CreatHintRectangle(item.transform.position);
            }
        }
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            CreatButter();
            skillTime = Time.time;
            // Trace: Sing fires round 1; after 1 s skillNum drops to 1 and round 2 fires; after
            // another 1 s it drops to 0, round 3 fires and FHR begins.
            skillNum= 2;

            skillState = skillStateEnum.takeEffectContinue;
        }
    }

    private void CreatButter()
    {
        foreach (Transform item in ejector.transform)
        {
            Butter thisobj = new Butter();
            GameObject obj = thisobj.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball1");
            // Each projectile body gets a fresh ColReturn, whose isCol flag TakeEffect polls.
            obj.transform.Find("body").gameObject.AddComponent<ColReturn>().isRemoveDelle = true;
            Vector3 bodyPosition = myAI.body.position;
            // Spawned at the body's x and z at GameProp.Inst.high and aimed at the child's x and z
            // at the same height, so projectiles travel flat.
            obj.transform.position = thisobj.startVe3 = new Vector3(bodyPosition.x, GameProp.Inst.high, bodyPosition.z);
            obj.transform.LookAt(new Vector3(item.position.x, GameProp.Inst.high, item.position.z));
            butterList.Add(thisobj);
        }
    }

    private void TakeEffectContinue()
    {
        if (Time.time - skillTime > 1)
        {
            skillNum--;
            skillTime = Time.time;
            ejector.transform.rotation = Quaternion.Slerp(ejector.transform.rotation, Quaternion.Euler(0, Random.Range(0f, 360), 0), 1);
            CreatButter();
            if (skillNum <= 0)
            {
                skillState = skillStateEnum.FHR;
            }
        }
    }

    private void FHR()
    {
        // If fhr has already elapsed when the last round fires, takeEffect begins on the next
        // frame.
        if (Time.time - startTime > fhr)
        {
            skillState = skillStateEnum.takeEffect;
        }
    }

    private void TakeEffect()
    {
        if (butterList.Count <= 0)
        {
            return;
        }

        PlayerAI followPlayer = InteractionManager.Inst.follow;
        if (followPlayer == null || followPlayer.HP <= 0)
        {
            SkillBreak();
            return;
        }
        Vector3 followPosition = followPlayer.body.position;

        // Projectiles move 15 units per second along their spawn facing.
        float speed = 15;

        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            bool isRemove = false;
            Butter thisobj = butterList[i];
            GameObject obj = thisobj.obj;
            // Range is the straight-line distance from the spawn point, or the flight ends early
            // on a reported collision.
            if (Vector3.Distance(thisobj.startVe3, obj.transform.position) > range || obj.transform.Find("body").GetComponent<ColReturn>().isCol)
            {
                isRemove = true;
            }
            else if (Vector3.Distance(new Vector3(followPosition.x, GameProp.Inst.high, followPosition.z), obj.transform.position) < 1.5f)
            {
                isRemove  = true;
                DamageCalculation();
            }
            else
            {
                obj.transform.Translate(obj.transform.forward * speed * Time.deltaTime, Space.World);
            }

            if (isRemove)
            {
                // The impact effect plays on every removal, including running out of range.
                MainGameProp.Inst.CreatEffectPos("atked_d", obj.transform.position, 1.5f, true);
                ObjectPool.GetInstance().RecycleObj(obj, false);
                butterList.Remove(thisobj);
                ColReturn col = obj.transform.Find("body").GetComponent<ColReturn>();
                if (col != null)
                {
                    col.DestroyMe();
                }

            }
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        AIBase followAi = InteractionManager.Inst.follow;
        if (followAi == null)
        {
            return;
        }
        else
        {
            int damage = (int)(myAI.ATK * skill.DamageMagnification);
            followAi.HPControl(-damage, IsOnMyLeft(followAi.body.position));
        }
    }

    /// <summary>
    /// Destroys each ColReturn, recycles each projectile and empties the list; the loop runs
    /// backwards to match the removals inside it.
    /// </summary>
    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();

        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            Butter thisobj = butterList[i];
            GameObject obj = thisobj.obj;
            ColReturn col = obj.transform.Find("body").GetComponent<ColReturn>();
            if (col != null)
            {
                col.DestroyMe();
            }

            ObjectPool.GetInstance().RecycleObj(obj, false);
            butterList.Remove(thisobj);
        }
        butterList.Clear();

        skillState = skillStateEnum.no;
    }
}
