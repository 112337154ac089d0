/*
 * Drives a player skill that fires a fireball toward the marked point and damages each enemy it
 * passes, once per enemy. Conjure sets the flight limit and faces the marker. After plan seconds,
 * Sing takes a pooled fireball at the caster, aims it level at the marker, starts a new hit list
 * and sets isTake before moving to FHR. TakeEffect runs every frame from OnUpdate, moving the
 * fireball and testing hits. Once the fireball travels past maxLength, BreakObj returns it to the
 * pool and clears isTake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 断罪
/// </summary>
public class BrokenSin : SkillPlayerBase
{
    private RoleSkill skill;

    private GameObject fireObj;

    private float maxLength;

    /// <summary>
    /// Enemies already hit by the current fireball. The list is first created in Sing, and the
    /// isTake guard in TakeEffect stops it from being read before then.
    /// </summary>
    private List<AIBase> Pre_targets;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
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
                TakeEffect();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
        }
        // Runs every frame; it does nothing until Sing sets isTake, and the fireball flies on
        // through FHR.
        TakeEffect();
    }

    private void Conjure()
    {
        Debug.LogError("释放断罪");
        skillState = skillStateEnum.sing;
        // Flight range is 10 units for each unit of xuliTime; an xuliTime of 1.5 gives 15 units
        // from startVec3.
        maxLength = xuliTime * 10;
        myAI.body.LookAt(InteractionManager.Inst.follow.reminders.transform.position);
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            fireObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "xiaohuoqiu");
            fireObj.transform.position = startVec3 = myAI.body.position;
            Vector3 v3 = InteractionManager.Inst.follow.reminders.transform.position;
            // Setting the aim point to the fireball's own height keeps its forward vector
            // horizontal, so it flies level.
            v3.y = fireObj.transform.position.y;
            fireObj.transform.LookAt(v3);
            // A fresh list each cast: each enemy is hit once per fireball.
            Pre_targets = new List<AIBase>();
            isTake = true;
            skillState = skillStateEnum.FHR;
        }

    }

    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }
        // Once recycled, the fireball is neither moved nor tested for hits.
        if (Vector3.Distance(fireObj.transform.position, startVec3) > maxLength)
        {
            BreakObj();
            return;
        }
        // Moves 60 units per second along its own forward, which is about 1 unit per frame at 60
        // frames per second.
        fireObj.transform.Translate(fireObj.transform.forward * 60 * Time.deltaTime, Space.World);
        for (int a = InteractionManager.Inst.PlayerObjsPool.Count - 1; a >= 0; a--)
        {
            AIBase target = InteractionManager.Inst.PlayerObjsPool[a];
            // Pre_targets keeps a target inside the 1-unit radius to one hit per cast.
            if (target.roleState == roleEnum.deadman && target.HP > 0 && !Pre_targets.Contains(target) && Vector3.Distance(target.body.position, fireObj.transform.position) < 1f)
            {
                Debug.LogError("生效");
                OnDamageCalculation(target);
                Pre_targets.Add(target);
            }
        }
    }

    private void BreakObj()
    {
        ObjectPool.GetInstance().RecycleObj(fireObj);
        isTake = false;
    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            if (InteractionManager.Inst.isMove)
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run, false);
            }
            else
            {
                InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle, false);
            }
        }
        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    protected void OnDamageCalculation(AIBase _target)
    {

        float damage = DamageCalculate(skill, true);
        // A target carrying the burning buffer takes 30% more before the value is truncated. A
        // base of 100 becomes 130, and a base of 10.5 becomes 13.65, which truncates to 13.
        if (_target.bufferList.Contains(Buffer.burning))
        {
            damage *= 1.3f;
        }
        _target.HPControl(-(int)damage, false);
    }

    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
