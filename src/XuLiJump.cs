/*
 * Drives a monster skill that leaps onto the followed player's ground position and slams. Conjure
 * fixes the landing point, shows a round hint and turns navigation off. Sing waits plan seconds.
 * TakeEffect puts the caster on the point in a single frame, runs damage, turns navigation back on
 * and enters FHR. FHR idles until ReleseDelay has passed since ToFHR.
 */
using UnityEngine;

/// <summary>
/// 虚厉 跳
/// </summary>
public class XuLiJump : SkillDeadmanBase
{
    private MonsterSkill skill;

    private Vector3 endVe3;

    private float fhrTime;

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
        // The landing point is taken here, so a player who moves during the wind-up can step out
        // of the slam.
        endVe3 = InteractionManager.Inst.follow.body.position;
        endVe3.y = 0;
        CreatHintRoundness(endVe3);
        skillState = skillStateEnum.sing;
        myAI.SetNav(false);
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.takeEffectContinue;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        // Moves the caster instantly; there is no travel between the start and the landing point.
        myAI.transform.position = endVe3;
        if (InteractionManager.Inst.follow == null)
        {
            SkillBreak();
            return;
        }
        if (Vector3.Distance(myAI.transform.position, endVe3) < skill.ReleseRange)
        {
            DamageCalculation();
        }
        ToFHR();
        myAI.SetNav(true);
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
        }
    }


    protected override void OnDamageCalculation(float _atk)
    {
        MainGameProp.Inst.CreatEffectMonster("thud", myAI.transform.position, 1.5f);

        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            return;
        }

        // The thud effect plays even on a miss. Damage applies only if the player is closer than
        // range to the landed caster: with range 3, a player 2.5 away is hit.
        if (Vector3.Distance(myAI.transform.position, target.transform.position) < range)
        {
            int damage = (int)(myAI.ATK * skill.DamageMagnification);

            target.HPControl(-damage, IsOnMyLeft(target.body.position));
        }
    }

    /// <summary>
    /// Navigation, turned off in Conjure, comes back on a break too, unless death turned it off.
    /// </summary>
    protected override void OnSkillBreak()
    {
        myAI.SetNav(myAI.HP > 0);
    }
}
