/*
 * Drives a monster skill that leaves a venom area at the caster's feet and damages the followed
 * player once if they come near it. Conjure records the ground point, shows a round hint and
 * resets isEffect. After plan seconds, Sing places a pooled venom effect there. TakeEffect stays
 * active until plan plus Duration has passed. ToFHR then starts the ReleseDelay timer, after which
 * FHR clears the state and recycles the effect.
 */
using UnityEngine;

/// <summary>
/// 毒液
/// </summary>
public class Venom : SkillDeadmanBase
{
    private MonsterSkill skill;

    private Vector3 endVe3;

    private float fhrTime;

    private GameObject effect;

    /// <summary>
    /// Set after the first hit, so the area deals damage at most once per cast.
    /// </summary>
    private bool isEffect;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch(skillState)
        {
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;

            case skillStateEnum.takeEffectContinue:
                TakeEffect();
                break;

            case skillStateEnum.FHR:
                FHR();
                break;
        }
    }

    /// <summary>
    /// 聚能
    /// </summary>
    private void Conjure()
    {
        endVe3 = myAI.body.position;
        // A height of 0 puts the hint and the effect on the ground.
        endVe3.y = 0;
        CreatHintRoundness(endVe3);
        skillState = skillStateEnum.sing;
        isEffect = false;
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffectContinue;
            effect = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "venom");
            effect.transform.position = endVe3;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        if(Time.time-startTime>plan+skill.Duration)
        {
            ToFHR();
        }
        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            SkillBreak();
            return;
        }
        // The distance compares the player's full position with a point at height 0, so a raised
        // player must be closer horizontally to be in range.
        if (Vector3.Distance(target.transform.position, endVe3) < skill.ReleseRange&&!isEffect)
        {
            DamageCalculation();
            isEffect = true;
        }
    }

    private void ToFHR()
    {
        skillState = skillStateEnum.FHR;
        fhrTime = Time.time;
    }

    private void FHR()
    {
        if (Time.time - fhrTime > skill.ReleseDelay)
        {
            skillState = skillStateEnum.no;
            OnSkillBreak();
        }
    }


    protected override void OnDamageCalculation(float _atk)
    {
        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            return;
        }
        int damage = (int)(myAI.ATK * skill.DamageMagnification);
      
        target.HPControl(-damage, IsOnMyLeft(target.body.position));
    }

    protected override void OnSkillBreak()
    {
        if (effect != null) ObjectPool.GetInstance().RecycleObj(effect);
        effect = null;
    }
}
