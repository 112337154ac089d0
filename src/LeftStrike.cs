using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill that strikes one side of the caster per cast and alternates sides between casts, starting
/// on the left with the first cast.
/// </summary>
public class LeftStrike : SkillPlayerBase   //左袭
{
    RoleSkill skill;
    bool isLeft;
    List<AIBase> _targets;

    public bool Dir
    { get { return isLeft; } }

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {

        skill = _skill;
        // Runs once when the skill is made, so the first cast strikes the left; TakeEffect flips
        // the side after the damage of each cast.
        isLeft = true;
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
            GameObject effect = MainGameProp.Inst.CreatEffect("zuozhan", myAI.body, 2);
            // The effect is rolled -90 or 90 degrees by side and yawed a quarter turn past the
            // caster's facing.
            effect.transform.eulerAngles = new Vector3((isLeft ? -90 : 90), myAI.transform.eulerAngles.y + 90, 0);

            UIGameProp.Inst.UpdateMessage(4);
            skillState = skillStateEnum.takeEffect;
        }
    }

    /// <summary>
    /// 生效阶段
    /// </summary>
    void TakeEffect()
    {
        DamageCalculation();
        // Flipped after damage, so the damage pass above still sees the side this cast started
        // with.
        isLeft = !isLeft;
        // The slot's side hint shows the side of the next cast.
        UIGameProp.Inst.UpdateMessage(4);
        skillState = skillStateEnum.FHR;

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
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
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
        // Targets come from the shared range query; the side filter below decides who is actually
        // hit.
        _targets = InteractionManager.Inst.GetAtkAIs(skill.range);
        foreach (AIBase item in _targets)
        {
            Vector3 _dir1 = (item.body.position - myAI.body.position);
            // The y of forward x direction is negative for targets on the left and positive on the
            // right in Unity's left-handed axes; zero, straight ahead or behind, is hit on neither
            // side.
            float crossResult = Vector3.Cross(myAI.body.forward , _dir1).y;

            // Called once per candidate in range, whether or not the side check below lets the hit
            // through.
            base.OnDamageCalculation(0);
            if (isLeft)
            {
                if (crossResult < 0)
                {
                    item.HPControl(-(int)(DamageCalculate(skill)), false, false, skill.releseEffect);
                }
            }
            else
            {
                if (crossResult > 0)
                {
                    item.HPControl(-(int)(DamageCalculate(skill)), false, false, skill.releseEffect);
                }
            }
        }
    }


    /// <summary>
    /// 消耗计算
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        // Mana is only spent when the whole cost is available; on false nothing is deducted.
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
