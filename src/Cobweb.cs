/*
 * Runs a boss skill that drops a slowing web where the followed player stood. Conjure records the
 * player's ground point and shows a hint, Sing spawns a pooled web there after plan seconds, FHR
 * waits fhr seconds, and takeEffect returns to idle once no web is left. TakeEffect runs every
 * frame in every state. It expires webs after 5 seconds, adds or removes the cobweb buff as the
 * player enters or leaves range, and deals damage on the first contact after each spawn.
 * OnSkillBreak recycles every web and lifts the buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss布局蛛网，进去蛛网范围,蛛网移动速度减少，超时自动消失
/// </summary>
public class Cobweb : SkillDeadmanBase
{

    private MonsterSkill skill;

    /// <summary>
    /// Target point of the next web, with y forced to 0 so the web sits on the ground.
    /// </summary>
    private Vector3 endVe3 = new Vector3();

    private bool isWebbed;

    /// <summary>
    /// Set when a web spawns and cleared on the first damaging contact, so one cast hurts at most
    /// once.
    /// </summary>
    private bool isFirst;

    private GameObject effect;

    /// <summary>
    /// Live webs, each holding its pooled object and the spawn time used for the 5-second expiry.
    /// </summary>
    List<Butter2> butterList = new List<Butter2>();


    float takeTime;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;

        // Needs a child named tuwang under myAI.Effect. It is shown when a web spawns and hidden
        // on conjure and on break.
        effect = myAI.Effect.transform.Find("tuwang").gameObject;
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
            case skillStateEnum.FHR:
                FHR();
                break;
            case skillStateEnum.takeEffect:
                // Once the last web is gone the skill is idle again.
                if (butterList.Count <= 0)
                {
                    skillState = skillStateEnum.no;
                }
                break;
               
        }

        TakeEffect();
    }


    void Conjure()
    {

        // Without a followed player, the state stays conjure and the cast retries next frame.
        if (InteractionManager.Inst.follow == null)
        {
            return;
        }


        endVe3 = InteractionManager.Inst.follow.body.position;
        endVe3.y = 0;
        CreatHintRoundness(endVe3);

        skillState = skillStateEnum.sing;
        effect.SetActive(false);
    }


    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            isFirst = true;
            skillState = skillStateEnum.FHR;
            Butter2 butter = new Butter2();

            butter.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "cobweb");

            butter.obj.transform.position = endVe3;
            butter.startTime = Time.time;
            butterList.Add(butter);
            effect.SetActive(true);
        }

    }

    /// <summary>
    /// 开启效果
    /// </summary>
    void TakeEffect()
    {
        if (butterList.Count <= 0)
        {
            return;
        }


        PlayerAI player = InteractionManager.Inst.follow;

        // A missing or dead player breaks the skill instead of ticking the webs.
        if (player == null || player.HP <= 0f)
        {
            SkillBreak();
            return;
        }

        Vector3 playerTra = player.body.position;

        // Checks run at most every 0.1 seconds. The loop goes backwards so that removing an
        // expired web does not skip the next one.
        if (Time.time - takeTime > 0.1f)
        {
            takeTime = Time.time;
            bool isSting = false;

            for (int i = butterList.Count - 1; i >= 0; i--)
            {
                Butter2 butter2 = butterList[i];

                if (Time.time - butter2.startTime > 5f)
                {
                    ObjectPool.GetInstance().RecycleObj(butter2.obj);
                    butterList.Remove(butter2);
                    continue;

                }

                // Being within ReleseRange of any single web is enough to count the player as
                // caught.
                if (Vector3.Distance(playerTra, butter2.obj.transform.position) < skill.ReleseRange)
                {
                    isSting = true;
                }
            }


            // isWebbed keeps the cobweb buff added once on entry and removed once on exit, not every
            // tick.
            if (isSting)
            {
                if (isFirst)
                {
                    DamageCalculation();
                    isFirst = false;
                }
                if (!isWebbed)
                {

                    isWebbed = true;
                    player.AddBuffComeDeadmanAI(Buffer.cobweb);

                }
            }
            else
            {
                if (isWebbed)
                {
                    isWebbed = false;
                    player.RemoveBuffer(Buffer.cobweb);
                }
            }
        
        }
        

    }

    
    /// <summary>
    /// 解除禁锢
    /// </summary>
    void FHR()
    {
        if (Time.time - startTime > fhr)
        {
            skillState = skillStateEnum.takeEffect;
        }
    }


    /// <summary>
    /// 伤害计算
    /// </summary>
    protected override void OnDamageCalculation(float _atk)
    {
        AIBase player = InteractionManager.Inst.follow;
        if (player == null)
        {
            return;
        }

        // Damage is ATK times DamageMagnification, truncated toward zero. For example, ATK 100
        // with magnification 1.25 takes 125 HP.
        int damage = (int)((myAI.ATK) * skill.DamageMagnification);
        player.HPControl(-damage, IsOnMyLeft(player.body.position),false);
    }





    /// <summary>
    /// 技能被打断
    /// </summary>
    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();

        for (int i = butterList.Count - 1; i >= 0; i--)
        {


            Butter2 butter2 = butterList[i];

            ObjectPool.GetInstance().RecycleObj(butter2.obj);

            butterList.Remove(butter2);

        }

        butterList.Clear();

        skillState = skillStateEnum.no;
        PlayerAI player = InteractionManager.Inst.follow;

        // The slow is removed from the player if one is still followed; isWebbed and the effect are
        // reset either way.
        if (isWebbed)
        {
            isWebbed = false;
            if (player != null)
            {
                player.RemoveBuffer(Buffer.cobweb);
            }
        }

        // Zeroing takeTime lets the next TakeEffect check run without waiting 0.1 seconds.
        takeTime = 0f;

        effect.SetActive(false);

    }

}
