/*
 * Drops a falling sword on the follow's current target and heals the caster when the blow is
 * lethal. Sing waits plan seconds and records the target. It spawns sword and ground effects at
 * the target's position, starts a short fall timer and moves to FHR. TakeEffect is called every
 * frame outside the switch. While isTake is set, it moves the sword down at 30 units per second,
 * and after 0.2 seconds it runs the damage pass and clears isTake.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 龙狱
/// </summary>
public class DragonSword : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject sword;
    private GameObject dimian;
    private AIBase _target;
    /// <summary>
    /// Seconds between spawn and hit; at 30 units per second the sword falls about 6 units before
    /// damage lands.
    /// </summary>
    private float takeTimeLimit = 0.2f;
    /// <summary>
    /// Time.time when the sword spawned; the fall is timed from here, not from startTime.
    /// </summary>
    private float takeTime = 0;
    private float _speed = 30f;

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

        // Runs every frame regardless of state, so the fall continues after skillState has moved
        // on.
        TakeEffect();
    }

    #region 技能流程

    //识时期
    private void Spotting()
    {
    }

    //咏唱 技能开始释放
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    //吟唱
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            // The state is set before the null check, so a cast with no target still moves into
            // recovery.
            skillState = skillStateEnum.FHR;
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nowhere to drop the sword: no hit.
            if (_target == null)
            {
                return;
            }

            sword = MainGameProp.Inst.CreatEffect("longjian", _target.body.position);
            dimian = MainGameProp.Inst.CreatEffect("jianta", _target.body.position);
            isTake = true;
            takeTime = Time.time;
        }
    }

    //命中
    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }

        // Translate defaults to the sword's local axes, so "down" follows the effect's own
        // rotation.
        sword.transform.Translate(Vector3.down * Time.deltaTime * _speed);
        if (Time.time - takeTime > takeTimeLimit)
        {
            DamageCalculation();
            isTake = false;
        }
    }

    private void TakeEffectContinue()
    {
    }

    //硬直
    private void FHR()
    {
        if (myAI.isRigidity)
        {
            if (Time.time - startTime > plan + fhr)
            {
                myAI.isRigidity = false;
            }
        }

        if (!isTake && !isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    //打断技能
    private void BreakSkill()
    {
    }

    #endregion

    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        // Without a stored target the pass ends here, after the base step has run.
        if (_target == null)
        {
            return;
        }

        float dm = DamageCalculate(skill, true);
        // A hit that would bring the target to zero or below heals the caster by 10, unless the
        // target holds the invincible buff. For example, 40 damage against 35 HP gives +10.
        if (_target.HP <= dm)
        {
            if (!_target.bufferList.Contains(Buffer.invincible))
            {
                myAI.HPControl(+10, false,false,0);
            }
        }

        _target.HPControl(-(int) (dm), false, false, skill.releseEffect);
    }

    protected override bool OnConsumptionCalculation()
    {
        // The skill's cost is deducted only when MP is sufficient; otherwise false.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
