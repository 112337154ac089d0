/*
 * Places smoke clouds at the marker that slow enemies inside their radius until they expire. Sing,
 * after plan seconds, takes a pooled cloud, records it in smokes with an empty target list and the
 * cast startTime, and registers it in the shared bullet list under skillID. TakeEffect runs every
 * frame regardless of state; while a cloud is younger than plan plus duration, OnDamageCalculation
 * refreshes who is slowed, and on expiry the slow is stripped and the cloud is unregistered and
 * recycled. Every cloud in the bullet list for skillID needs a matching smokes entry, since
 * TakeEffect indexes the dictionary directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Per-cloud record of the enemies the cloud slowed on its last refresh and the time its lifetime
/// counts from; being a struct, it is replaced whole in the dictionary rather than edited in place.
/// </summary>
internal struct SmokeStruct
{
    public List<AIBase> targets;
    public float startTime;

    public SmokeStruct(List<AIBase> targets, float startTime)
    {
        this.targets = targets;
        this.startTime = startTime;
    }
}

// 迂回包抄
public class OutflankDir : SkillPlayerBase
{
    private RoleSkill skill;
    private Dictionary<GameObject, SmokeStruct> smokes;
    private Vector3 releasePos;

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

        TakeEffect();
    }

    private void Spotting()
    {

    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    private void Sing()
    {
        // Created lazily because OnSkillStartPlayer does not allocate the dictionary.
        if (smokes == null)
        {
            smokes = new Dictionary<GameObject, SmokeStruct>();
        }

        if (Time.time - startTime > plan)
        {
            var smoke = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "yuhui");
            List<AIBase> targets = new List<AIBase>();
            // The cloud keeps the skill's startTime, so its lifetime counts from cast start rather
            // than from spawn.
            smokes.Add(smoke, new SmokeStruct(targets, startTime));
            InteractionManager.Inst.follow.bullets.Add(smoke, skillID);
            // The marker position is read once at release, and nothing afterwards moves the cloud.
            releasePos = InteractionManager.Inst.follow.reminders.transform.position;
            smoke.transform.position = releasePos;
            skillState = skillStateEnum.FHR;
            isTake = true;
        }
    }

    private void TakeEffect()
    {
        if (!isTake)
            return;

        var smo = InteractionManager.Inst.follow.GetBullets(skillID);
        // Elements are removed from the shared bullet list inside this loop over the list returned
        // for skillID.
        foreach (var smoke in smo)
        {
            // A cloud stays active while its age is under plan plus duration; with startTime 10,
            // plan 0.5 and duration 3 it is refreshed until Time.time reaches 13.5.
            if (Time.time - smokes[smoke].startTime < plan + duration)
            {
                DamageCalculation();
            }
            else
            {
                // On expiry every target still slowed by this cloud has the buff removed before
                // the cloud is recycled.
                if (smokes[smoke].targets.Count != 0)
                {
                    foreach (AIBase target in smokes[smoke].targets)
                    {
                        if (target != null)
                        {
                            target.RemoveBuffer(Buffer.smoke_down);
                        }
                    }
                }

                InteractionManager.Inst.follow.bullets.Remove(smoke);
                smokes.Remove(smoke);
                ObjectPool.GetInstance().RecycleObj(smoke);
            }
        }


        // isTake clears only when no cloud of this skillID is left, which is what lets FHR return
        // the state to no.
        if (smo.Count == 0)
        {
            isTake = false;
        }
    }

    private void TakeEffectContinue()
    {

    }

    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }

        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    private void BreakSkill()
    {

    }

    protected override void OnDamageCalculation(float _atk)
    {
        var smo = InteractionManager.Inst.follow.GetBullets(skillID);
        foreach (var smoke in smo)
        {
            // These are the enemies within skill.radius of this cloud's centre on the current
            // frame.
            var deadLis = InteractionManager.Inst.GetAtkAIs(skill.radius, smoke.transform.position);
            // Clouds of this skillID with no smokes entry are skipped here.
            if (smokes.ContainsKey(smoke))
            {
                var tarLis = smokes[smoke].targets;

                // 查找，将移除减速buff的对象
                if (tarLis.Count > 0)
                {
                    // Enemies that have left the radius since the last frame lose the slow; those
                    // still inside keep it.
                    foreach (var target in tarLis.Except(deadLis))
                    {
                        target.RemoveBuffer(Buffer.smoke_down);
                    }
                }

                // 记录，将挂上减速buff的对象
                smokes[smoke] = new SmokeStruct(deadLis, smokes[smoke].startTime);

                // The stored list becomes the baseline for next frame's Except: if A and B were
                // inside and now B and C are, A loses the slow while B and C receive it.
                foreach (var target in deadLis)
                {
                    // Reapplied every frame to everyone inside; repeated adds on the same target
                    // are left to AddBuffComeRoleAI.
                    target.AddBuffComeRoleAI(Buffer.smoke_down, 0);
                }
            }
        }
    }

    /// <summary>
    /// MP is checked against skill.expend before anything is deducted; when MP is short, the cast
    /// is refused and MP is untouched.
    /// </summary>
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)skill.expend);
            return true;
        }
        return false;
    }
}
