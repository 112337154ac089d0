/*
 * Marks the follow's current target with the dragonview buff and an attached effect. When the cast
 * time passes, any mark from an earlier cast on the stored target is removed and its effect
 * recycled. The new target is then stored and marked. OnDamageCalculation is empty, so this skill
 * deals no damage itself.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 龙视
/// </summary>
public class DragonView : SkillPlayerBase
{
    private RoleSkill skill;
    private AIBase _target;
    private GameObject buff;
    /// <summary>
    /// TakeEffect returns early while this is false; it starts false.
    /// </summary>
    private bool isTake;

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

        // Called every frame outside the switch, like the other per-frame effects, but it only
        // checks isTake.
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
            skillState = skillStateEnum.FHR;
            // Only one target carries the mark from this component: the previous target is cleared
            // before the new one is read.
            if (_target != null)
            {
                _target.RemoveBuffer(Buffer.dragonview);
                ObjectPool.GetInstance().RecycleObj(buff);
            }

            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast gets no mark.
            if (_target == null)
            {
                return;
            }
            _target.AddBuffComeRoleAI(Buffer.dragonview);
            // Parented under the target's "effect" child, so the mark moves with the target.
            buff = MainGameProp.Inst.CreatEffect("julongshixian", _target.body.Find("effect"), 0f);
        }
    }

    //命中
    private void TakeEffect()
    {
        if (!isTake)
        {
            return;
        }
    }

    private void TakeEffectContinue()
    {
    }

    //硬直
    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }

        // While isTake is false, the skill ends only once the follow's isGen flag is true.
        if (!isTake)
        {
            if (InteractionManager.Inst.follow.isGen)
            {
                skillState = skillStateEnum.no;
            }
        }
    }

    //打断技能
    private void BreakSkill()
    {
    }

    #endregion

    protected override void OnDamageCalculation(float _atk)
    {
    }

    protected override bool OnConsumptionCalculation()
    {
        // Mana is consumed only when the cost can be paid in full.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
