/*
 * Drives a monster skill that charges and damages the followed player on contact. OnStartDeadman
 * finds the chongfeng child under myAI.Effect and hides it. Conjure records the start point, sets
 * animation state 0 and shows that effect, and Sing switches to state 11 after plan seconds.
 * TakeEffect moves the caster each frame until it meets the player, leaves the ReleseRange circle
 * around the start, collides, or runs 5 seconds past plan. FHR then waits ReleseDelay and hides
 * the effect.
 */
using UnityEngine;

public class XuLiSpeed : SkillDeadmanBase
{
    private MonsterSkill skill;

    private Vector3 startVe3;

    private float fhrTime;

    private GameObject effect;
    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
        effect = myAI.Effect.transform.Find("chongfeng").gameObject;
        effect.SetActive(false);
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
        myAI.anim.SetInteger("state", 0);
        skillState = skillStateEnum.sing;
        startVe3 = myAI.transform.position;
        effect.SetActive(true);
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            myAI.anim.SetInteger("state", 11);
            skillState = skillStateEnum.takeEffectContinue;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            SkillBreak();
            return;
        }
        // The charge ends through SkillBreak after a 5-second limit past the wind-up, or on a
        // collision reported by myAI.Col. OnSkillBreak then hides the effect.
        if(Time.time-startTime>plan+5||myAI.Col.isCol)
        {
            SkillBreak();
            return;
        }
        if (Vector3.Distance(myAI.transform.position, startVe3) < skill.ReleseRange)
        {
            // Only while the caster is inside ReleseRange of startVe3; once it is outside, the
            // else branch enters FHR without damage.
            myAI.Move(5);
            // A hit enters FHR at once, so the player takes damage at most once per cast.
            if (Vector3.Distance(myAI.transform.position, target.transform.position) < 1.5f)
            {
                DamageCalculation();
                ToFHR();
            }
        }
        else
        {
            ToFHR();
        }
    }

    private void ToFHR()
    {
        myAI.anim.SetInteger("state", 0);
        skillState = skillStateEnum.FHR;
        fhrTime = Time.time;
    }

    private void FHR()
    {
        if (Time.time - fhrTime > skill.ReleseDelay)
        {
            effect.SetActive(false);
            skillState = skillStateEnum.no;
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
        base.OnSkillBreak();
        effect.SetActive(false);
    }
}
