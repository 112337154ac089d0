/*
 * Teleports the caster forward. After plan seconds, Sing spawns the shanshuo effect at the caster,
 * turns it to the caster's rotation, hides the body's player child and moves to takeEffect. Once
 * plan + fhr has passed, TakeEffect shows the player child again, shifts the body 10 units along
 * its forward vector and hands over to recovery, which OnUpdate routes to the base
 * FastHitRecoverRole. The skill deals no damage, and MP is its only cost.
 */
using DG.Tweening;
using UnityEngine;

public class Blink : SkillPlayerBase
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

    /// <summary>
    /// 发现
    /// </summary>
    void Spotting()
    {

    }
    /// <summary>
    /// 凝聚
    /// </summary>
    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    /// <summary>
    /// 蓄力
    /// </summary>
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            GameObject obj = MainGameProp.Inst.CreatEffect("shanshuo", myAI.body.position, 4);
            // Copying the caster's local rotation makes the effect face the same way the caster
            // does.
            obj.transform.localEulerAngles =myAI.transform.localEulerAngles;
            myAI.body.Find("player").gameObject.SetActive(false);
            skillState = skillStateEnum.takeEffect;
        }
    }

    /// <summary>
    /// 技能生效
    /// </summary>
    void TakeEffect()
    {
      
        if (Time.time - startTime > plan + fhr)
        {
            Debug.LogError("cao");
            myAI.body.Find("player").gameObject.SetActive(true);
            // For example, a body at the origin facing +z ends at (0, 0, 10); the position is set
            // directly in one frame, not moved over time.
            myAI.body.position += myAI.body.forward * 10;
            skillState = skillStateEnum.FHR;
        }
    }

    void TakeEffectContinue()
    {
    }
    void FHR()
    {
     

    }
    void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {
       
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
