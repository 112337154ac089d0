/*
 * Dash skill. When plan has passed, the caster charges the hero's target and, on arrival, strikes
 * it for more damage the farther away the target stood when the cast ended. Sing records that
 * offset in _dirOrigin, attaches the tuxi effect and raises isTake, and OnUpdate then runs
 * TakeEffect every frame. TakeEffect moves the caster's body until it is within 3 units of the
 * target. It then deals damage, restarts startTime, recycles the effect and lowers isTake.
 */
using UnityEngine;

public class Rush : SkillPlayerBase  //突袭
{
    private RoleSkill skill;
    AIBase _target;
    Vector3 _dir;
    Vector3 _dirOrigin;
    GameObject effect;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.spotting:
                Spotting();
                break;
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.breakSkill:
                BreakSkill();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
            case skillStateEnum.takeEffectContinue:
                TakeEffectContinue();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
            case skillStateEnum.no:
                break;
        }
        TakeEffect();
    }
    void Spotting()
    {
    }

    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Conjure()
    {
        skillState = skillStateEnum.sing;

    }


    /// <summary>
    /// 吟唱
    /// 攻击的动作按函数区分
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to dash at; the hero recovers.
            if (_target == null)
            {
                // isTake is left as it was, so no dash starts.
                skillState = skillStateEnum.FHR;
                return;
            }

            // Taken once when the cast ends; the damage bonus uses this length, not the distance
            // left when the dash ends.
            _dirOrigin = _target.body.position - myAI.body.position;

            skillState = skillStateEnum.FHR;
            effect = MainGameProp.Inst.CreatEffectOnly("tuxi", myAI.body.Find("effect"), 0);
            isTake = true;
        }

    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {
        if (!isTake)
            return;
        _dir = _target.body.position - myAI.body.position;
        // Steps along the current direction each frame at six times the caster's speed, scaled by
        // frame time, so the dash follows a moving target.
        myAI.body.position += _dir.normalized * Time.deltaTime * myAI.speed * 6;
        if (Vector3.Distance(myAI.body.position, _target.transform.position) < 3)
        {
            DamageCalculation();
            // Restarts the clock at the hit; FHR below counts fhr from here, not from plan + fhr.
            startTime = Time.time;
            ObjectPool.GetInstance().RecycleObj(effect);
            isTake = false;
        }
    }
    /// <summary>
    /// 生效持续阶段
    /// </summary>
    void TakeEffectContinue()
    {

    }

    /// <summary>
    /// 僵直及后摇
    /// </summary>
    void FHR()
    {
        if (Time.time - startTime > fhr)
        {
            myAI.isRigidity = false;
        }
        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }

    }

    void BreakSkill()
    {
    }
    /// <summary>
    /// 伤害计算
    /// </summary>
    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        float atk = DamageCalculate(skill);
        // The bonus is distance over range, capped at 1: distance 6 with range 10 gives ×1.6, and
        // distance 15 gives ×2.
        float _dirMagnitude = _dirOrigin.magnitude / skill.range;
        _dirMagnitude = _dirMagnitude > 1 ? 1 : _dirMagnitude;
        Debug.Log("突袭伤害补正:" + _dirMagnitude + "=" + _dirOrigin.magnitude + "/" + skill.range);
        atk *= 1 + _dirMagnitude;
        _target.HPControl(-(int)atk, false, false, skill.releseEffect);
    }

    /// <summary>
    /// 消耗计算
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        else
        {
            return false;
        }
    }
}
