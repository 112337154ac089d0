/*
 * Drives a monster skill that sprays a ring of pooled bullets out from the caster and damages the
 * followed player on contact. Conjure creates the ejector under myAI.Effect once and gives it a
 * random yaw. After plan seconds, Sing spawns one bullet for each ejector child, aimed from the
 * body toward that child. FHR switches to takeEffect once fhr seconds have passed since startTime,
 * and that state then waits for butterList to empty. TakeEffect runs every frame whatever the
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 环绕弹幕吱 最大
/// </summary>
public class SurroundedBarrageMax : SkillDeadmanBase
{
    private MonsterSkill skill;

    private GameObject ejector;

    /// <summary>
    /// Bullets still in flight. Each hit or out-of-range bullet is removed here, and OnSkillBreak
    /// recycles the rest and empties the list.
    /// </summary>
    List<Butter> butterList = new List<Butter>();

    /// <summary>
    /// Spawn offset from the body along each bullet's direction. Nothing here assigns it, so it
    /// stays 0 and every bullet starts at the body's own point.
    /// </summary>
    private float _butterR;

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
        TakeEffect();
    }

    /// <summary>
    /// 聚能
    /// </summary>
    private void Conjure()
    {
        if (ejector == null)
        {
            ejector = GameObject.Instantiate(Resources.Load("Prefabs/Item/ejector") as GameObject);
            ejector.transform.SetParent(myAI.Effect);
            ejector.transform.localPosition = Vector3.zero;
        }
        // A Slerp with t = 1 lands exactly on its target, so this simply sets a random yaw of 0 to
        // 359 degrees and turns the whole ring.
        ejector.transform.rotation = Quaternion.Slerp(ejector.transform.rotation, Quaternion.Euler(0, Random.Range(0, 360), 0), 1f);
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
                butter.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball2");
                Vector3 bodyPosition = myAI.body.position;
                butter.obj.transform.position = butter.startVe3 = new Vector3(bodyPosition.x,GameProp.Inst.high, bodyPosition.z);
                // Looking from the body point at the shared height toward the child gives each
                // bullet a horizontal direction set by where that child sits on the ejector.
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
        // A missing or dead followed player ends the skill through SkillBreak. OnSkillBreak here
        // recycles any bullets still flying.
        if (target == null || target.HP <= 0)
        {
            SkillBreak();
            return;
        }
        Vector3 targetVec3 = target.body.position;
        float boltSpeed = 10f;
        // Indexing from the end keeps the loop valid while butterList.Remove takes out the current
        // bullet.
        for (int a = butterList.Count - 1; a >= 0; a--)
        {
            Butter butter = butterList[a];
            GameObject obj = butter.obj;
            bool isRemoveObj = false;
            // A bullet is removed once it is more than range from its own start, or within 1.5
            // units of the player's point raised to the shared height. Only the second case deals
            // damage. Otherwise it moves on at 10 units per second.
            if (Vector3.Distance(butter.startVe3, obj.transform.position) > range)
            {
                isRemoveObj = true;
            }
            else if (Vector3.Distance(new Vector3(targetVec3.x, GameProp.Inst.high, targetVec3.z), obj.transform.position) < 1.5f)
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
                MainGameProp.Inst.CreatEffectPos("atked_l", obj.transform.position, 1.5f, true);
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
        // Damage is ATK times DamageMagnification, truncated to an int: 40 × 1.25 gives 50, and 33
        // × 1.5 = 49.5 gives 49.
        int damage = (int)(myAI.ATK * skill.DamageMagnification);

        target.HPControl(-damage, IsOnMyLeft(target.body.position));
    }


    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();
        foreach (var item in butterList)
        {
            ObjectPool.GetInstance().RecycleObj(item.obj);
        }
        butterList.Clear();
        skillState = skillStateEnum.no;
    }
}
