/*
 * Runs the three-web variant of the boss web skill: one cast places webs forward, left and right
 * of the followed player, each range units away. The states run conjure, then sing for plan
 * seconds, then FHR for fhr seconds, then takeEffect until every web has expired after 5 seconds.
 * TakeEffect runs every frame, applies the cobwebEX slow while the player is inside any web, and
 * deals damage once per cast on first contact. OnSkillBreak recycles the webs, clears the targets
 * and lifts the slow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss布局蛛网，进去蛛网范围,蛛网移动速度减少，超时自动消失(释放3个方向)
/// </summary>
public class EXCobweb : SkillDeadmanBase
{

    private MonsterSkill skill;

    /// <summary>
    /// Target points for the current cast, rebuilt on each Conjure and cleared on break.
    /// </summary>
    private List<Vector3> endVe3 = new List<Vector3>();

    private bool isWebbed;

    /// <summary>
    /// Armed when the webs spawn. The first contact with any of the three webs consumes it.
    /// </summary>
    private bool isFirst;

    List<Butter2> butterList = new List<Butter2>();


    private GameObject effect;

    float takeTime;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;

        // Needs a child named tuwang under myAI.Effect. It is shown when the webs spawn and hidden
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

        // If no player is followed, the state stays conjure and the cast retries next frame.
        if(InteractionManager.Inst.follow ==null)
        {
            return;
        }

        endVe3.Clear();
        Vector3 playVe3 = InteractionManager.Inst.follow.body.position;

        // The offsets use world axes, not the player's facing. For example, a player at (2, 1, 5)
        // with range 4 gives (2, 0, 9), (-2, 0, 5) and (6, 0, 5) once y is zeroed.
        Vector3 ve1 = playVe3 + Vector3.forward * range;
        Vector3 ve2 = playVe3 + Vector3.left * range;
        Vector3 ve3 = playVe3 + Vector3.right * range;

        ve1.y = 0;
        ve2.y = 0;
        ve3.y = 0;

        endVe3.Add(ve1);
        endVe3.Add(ve2);
        endVe3.Add(ve3);

        foreach (Vector3 item in endVe3)
        {
            CreatHintRoundness(item);
        }

        effect.SetActive(false);
        skillState = skillStateEnum.sing;
    }


    void Sing()
    {
        // All three webs share one spawn time, so they expire together.
        if (Time.time - startTime > plan)
        {
            isFirst = true;
            effect.SetActive(true);
            skillState = skillStateEnum.FHR;
            // 特效显示

            foreach (Vector3 item in endVe3)
            {
                Butter2 butter = new Butter2();

                butter.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "cobweb");
                butter.obj.transform.position = item;
                butter.startTime = Time.time;
                butterList.Add(butter);

            }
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

        // A missing or dead player breaks the skill.
        if (player == null || player.HP <= 0)
        {
            SkillBreak();
            return;
        }

        Vector3 playerTra = player.body.position;

        // Checks run at most once every 0.1 seconds. Iterating backwards keeps the indexes valid
        // while expired webs are removed.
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

                // The player counts as caught when within ReleseRange of any web.
                if (Vector3.Distance(playerTra, butter2.obj.transform.position) < skill.ReleseRange)
                {
                    isSting = true;
                }
            }


            if (isSting)
            {
                if (isFirst)
                {
                    isFirst = false;
                    DamageCalculation();
                }
                if (!isWebbed)
                {

                    isWebbed = true;
                    player.AddBuffComeDeadmanAI(Buffer.cobwebEX);

                }
            }
            else
            {
                if (isWebbed)
                {
                    isWebbed = false;
                    player.RemoveBuffer(Buffer.cobwebEX);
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

        // Damage is ATK × DamageMagnification, truncated. For example, ATK 80 with magnification
        // 1.5 takes 120 HP.
        int damage = (int)((myAI.ATK) * skill.DamageMagnification);
        player.HPControl(-damage, IsOnMyLeft(player.body.position), false);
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
        endVe3.Clear();
        PlayerAI player = InteractionManager.Inst.follow;

        // The slow is removed from the player if one is still followed; isWebbed, takeTime and the
        // effect are reset either way.
        if (isWebbed)
        {
            isWebbed = false;
            if (player != null)
            {
                player.RemoveBuffer(Buffer.cobwebEX);
            }
        }
        takeTime = 0f;

        effect.SetActive(false);

    }
}
