/*
 * Drives a monster skill that launches a ring of pooled bullets around the caster and damages the
 * followed player when one reaches them. Conjure builds the ejector under myAI.Effect on first use
 * and turns it to a random yaw. After plan seconds, Sing spawns one bullet for each ejector child,
 * starting 1 unit out from the body. FHR moves to takeEffect after fhr seconds from startTime, and
 * that state returns to no once butterList is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹幕 最大
/// </summary>
public class TheBarrageMax : SkillDeadmanBase
{
    private MonsterSkill skill;

    private GameObject ejector;

    List<Butter> butterList = new List<Butter>();

    /// <summary>
    /// Bullets start 1 unit from the body along their direction. A body at (0, y, 0) firing along
    /// +x spawns its bullet at (1, high, 0).
    /// </summary>
    private float _butterR = 1f;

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
            case skillStateEnum.FHR:
                FHR();
                break;
            case skillStateEnum.takeEffect:
                // Once the last bullet is gone the skill is idle again.
                if (butterList.Count <= 0)
                {
                    skillState = skillStateEnum.no;
                }
                break;
        }
        // Called every frame whatever the state, so bullets spawned in Sing already move during
        // FHR and takeEffect.
        TakeEffect();
    }

    /// <summary>
    /// 聚能
    /// </summary>
    private void Conjure()
    {
        if(ejector==null)
        {
            ejector = GameObject.Instantiate(Resources.Load("Prefabs/Item/ejector") as GameObject);
            ejector.transform.SetParent(myAI.Effect);
            ejector.transform.localPosition = Vector3.zero;
        }
        // A Slerp with t = 1 returns the target rotation exactly, so the ejector gets a random yaw
        // from 0 to 359 degrees.
        ejector.transform.rotation = Quaternion.Slerp(ejector.transform.rotation, Quaternion.Euler(0, Random.Range(0,360), 0), 1f);
        skillState = skillStateEnum.sing;
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            foreach (Transform item in ejector.transform)
            {
                Butter butter = new Butter();
                butter.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball4");
                Vector3 bodyPosition = myAI.body.position;
                butter.obj.transform.position = butter.startVe3 = new Vector3(bodyPosition.x, GameProp.Inst.high, bodyPosition.z);
                // Facing from the body point toward the child at the shared height gives a
                // horizontal direction for each ejector child.
                butter.obj.transform.LookAt(new Vector3(item.position.x, GameProp.Inst.high, item.position.z));
                Vector3 generatePoint = butter.obj.transform.forward;
                butter.obj.transform.position = butter.startVe3 = new Vector3(bodyPosition.x, GameProp.Inst.high, bodyPosition.z) + generatePoint * _butterR;
                butterList.Add(butter);
            }
            skillState = skillStateEnum.FHR;
        }
    }

    private void FHR()
    {
        // Measured from startTime, not from Sing. With plan 1 and fhr 1.5, takeEffect begins half
        // a second after the bullets appear. If fhr is below plan, it begins on the next frame.
        if (Time.time - startTime > fhr)
        {
            skillState = skillStateEnum.takeEffect;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        if (butterList.Count <= 0)
        {
            return;
        }
        PlayerAI target = InteractionManager.Inst.follow;
        // A missing or dead followed player ends the skill through SkillBreak, and OnSkillBreak
        // recycles every bullet.
        if(target==null||target.HP <=0)
        {
            SkillBreak();
            return;
        }
        Vector3 targetVec3 = target.body.position;
        float boltSpeed = 10f;
        for (int a = butterList.Count - 1; a >= 0; a--)
        {
            Butter butter = butterList[a];
            GameObject obj = butter.obj;
            bool isRemoveObj = false;
            // A bullet is removed once it has travelled past range from its start, or once it is
            // within 2 units of the player at the shared height, which also deals damage.
            // Otherwise it flies on at 10 units per second.
            if (Vector3.Distance(butter.startVe3 , obj.transform.position) > range)
            {
                isRemoveObj = true;
            }
            else if (Vector3.Distance(new Vector3(targetVec3.x, GameProp.Inst.high, targetVec3.z), obj.transform.position) < 2f)
            {
                isRemoveObj = true;
                DamageCalculation();        
            }  
            else
            {
               
                obj.transform.Translate(obj.transform.forward * boltSpeed * Time.deltaTime, Space.World);
            }
            if (isRemoveObj)
            {
                MainGameProp.Inst.CreatEffectPos("atked_ld", obj.transform.position, 1.5f, true);
                ObjectPool.GetInstance().RecycleObj(obj);
                butterList.Remove(butter);
            }
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            return;
        }
        // Damage is ATK × DamageMagnification, truncated: ATK 30 with 1.7 gives 51.
        int damage = (int)(myAI.ATK * skill.DamageMagnification);

        target.HPControl(-damage, IsOnMyLeft(target.body.position));
    }


    protected override void OnSkillBreak()
    {
        // Recycles every bullet, empties the list and sets the state to no, so the next cast
        // starts with nothing left over.
        base.OnSkillBreak();
        foreach (var item in butterList)
        {
            ObjectPool.GetInstance().RecycleObj(item.obj);
        }
        butterList.Clear();
        skillState = skillStateEnum.no;
    }
}
