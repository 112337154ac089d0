/*
 * Drives a monster skill that sprints after the followed player at five times SpeedMax and strikes
 * on contact. After plan seconds, Sing sets animation state 11, SetAIVeer 0.3, the boosted speed
 * and double animation speed, and attaches a pooled effect 2.5 units ahead. TakeEffect calls
 * AIMove toward the player each frame until contact, the Duration limit or a lost target. FHR then
 * slows the caster until ReleseDelay passes, and OnSkillBreak puts back the settings from Sing.
 */
using UnityEngine;

public class XuLiSprint : SkillDeadmanBase
{
    private MonsterSkill skill;

    private Vector3 startVe3;

    private float fhrTime;

    private GameObject effectObj;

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
        myAI.anim.SetInteger("state", 0);
        skillState = skillStateEnum.sing;
        startVe3 = myAI.transform.position;
    }

    /// <summary>
    /// Sprint speed, kept so FHR can ease it down. SpeedMax 4 gives 20, which falls to 19 and then
    /// 18.05 over the next frames.
    /// </summary>
    private float speed;

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            myAI.anim.SetInteger("state", 11);
            myAI.SetAIVeer(0.3f);
            myAI.SetSpeed(speed = myAI.SpeedMax * 5);
            myAI.anim.speed = 2;
            effectObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "tuxi");
            effectObj.transform.SetParent(myAI.Effect);
            // Local offset under myAI.Effect puts the effect 2.5 units along the caster's forward
            // axis.
            effectObj.transform.localPosition = Vector3.forward * 2.5f;
            effectObj.transform.localRotation = Quaternion.Slerp(effectObj.transform.rotation, Quaternion.Euler(0, 0, 0), 1f);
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
        if(Time.time - startTime > plan+skill.Duration)
        {
            SkillBreak();
            return;
        }
        // AIMove receives the player's current position every frame, so the sprint follows where
        // the player is now.
        myAI.AIMove(target.transform.position);
        if (Vector3.Distance(myAI.transform.position, target.transform.position) < 1.5f)
        {
            DamageCalculation();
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
        // The stored speed eases 5% of the way to 0 each frame until the delay ends, then drops to 0.
        myAI.SetSpeed(speed = Mathf.Lerp(speed, 0, 0.05f));
        if (Time.time - fhrTime > skill.ReleseDelay)
        {
            myAI.SetSpeed(0);
            OnSkillBreak();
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
        // Undoes each change made in Sing, so a break or a normal finish leaves the caster at
        // SpeedMax, with animation speed 1 and SetAIVeer 1.
        myAI.anim.speed = 1;
        myAI.SetAIVeer(1f);
        myAI.SetSpeed(myAI.SpeedMax);
        if (effectObj != null) ObjectPool.GetInstance().RecycleObj(effectObj);
        effectObj = null;
    }
}
