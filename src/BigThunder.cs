/*
 * Casts a single-target strike that lands after plan seconds and leaves a timed debuff. Sing picks
 * InteractionManager.Inst.follow's current target, spawns the julongshixian effect under its
 * effect child and runs DamageCalculation. The DamageCalculation override deals the hit, adds
 * Buffer.bigthunder and spawns baolei. TakeEffect, ticked every frame from OnUpdate, removes the
 * buff and recycles the effect once plan + duration has passed. isTake links the two steps, so
 * removal runs only after a hit has landed.
 */
using UnityEngine;

public class BigThunder : SkillPlayerBase
{
    RoleSkill skill;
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
        // This call sits outside the switch so the debuff expires on schedule while the skill is
        // in recovery or finished.
        TakeEffect();
    }



    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    /// <summary>
    /// 蓄力
    /// </summary>
    AIBase _target;
    GameObject _buff;
    void Sing()
    {

        if (Time.time - startTime > plan)
        {
            // The state moves to recovery before the target check, so a missing target still ends
            // the cast normally.
            skillState = skillStateEnum.FHR;
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to strike.
            if (_target == null)
            {
                return;
            }
            isTake = true;
            _buff= MainGameProp.Inst.CreatEffect("julongshixian", _target.body.Find("effect"), 0);
            //技能生效
            DamageCalculation();
        }
    }

    /// <summary>
    /// 技能生效
    /// </summary>
    void TakeEffect()
    {
        if (isTake)
        {
            if (Time.time - startTime > plan + duration)
            {
                // The target or the effect may be gone by expiry time; the null checks keep the
                // cleanup from touching them.
                if (_target != null)
                {
                    _target.RemoveBuffer(Buffer.bigthunder);
                }
                isTake = false;
                if (_buff != null)
                {
                    ObjectPool.GetInstance().RecycleObj(_buff);
                }
            }
        }
    }

    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }
    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        
        float atk = DamageCalculate(skill);
        _target.HPControl((int)-atk,false,false, skill.releseEffect);
        _target.AddBuffComeRoleAI(Buffer.bigthunder);
        MainGameProp.Inst.CreatEffect("baolei", _target.body.position, 1);
    }

    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl((int)-skill.expend);
            return true;
        }
        return false;
    }
}
