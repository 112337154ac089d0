/*
 * Strikes the followed character's target with venom and, if that target is already poisoned by
 * the snake skill, spreads the poison outward. Sing waits plan seconds, fixes the target, spawns
 * the fengdu effect on it and moves to takeEffect. TakeEffect refreshes the target's record in the
 * SnakeVenom skill found on InteractionManager.Inst.follow, then gives Buffer.snake, a record and
 * effects to each untracked enemy within skill.radius. Finally it deals damage through
 * DamageCalculation and moves to recovery.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeeVenom : SkillPlayerBase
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
    AIBase _target;
    void Sing()
    {

        // The target is read once, when plan seconds have passed, so a later change of the
        // followed character's target does not redirect this cast.
        if (Time.time - startTime > plan)
        {
            //技能生效
            _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the charge leaves nothing to strike; the hero recovers.
            if (_target == null)
            {
                skillState = skillStateEnum.FHR;
                return;
            }
            skillState = skillStateEnum.takeEffect;
            MainGameProp.Inst.CreatEffect("fengdu", _target.body, 2);
        }
    }

    /// <summary>
    /// 技能生效
    /// </summary>
    void TakeEffect()
    {

        // Spreading happens only from a target that already carries Buffer.snake; an unpoisoned
        // target just takes the hit below.
        if (_target.bufferList.Contains(Buffer.snake))
        {
            foreach (var item in InteractionManager.Inst.follow.skillList)
            {
                // The skill with ID 14 is cast to SnakeVenom, and the loop stops at the first
                // match; the cast throws if a skill with that ID is of another type.
                if (item.skillID == 14)
                {

                    SnakeVenom sv = (SnakeVenom)item;
                    // The struck target's record is replaced by one stamped with the current time
                    // that keeps its existing venom object, so its poison entry restarts from now.
                    Snake sn = new Snake(Time.time, sv._targets[_target].venomObject);
                    sv._targets[_target] = sn;


                    List<AIBase> _targets = InteractionManager.Inst.GetAtkAIs(skill.radius, _target.body.position);
                    foreach (var _item in _targets)
                    {
                        // Enemies the SnakeVenom already tracks are skipped, so each enemy gets at
                        // most one poison record and one set of effects. The struck target is
                        // among them, since its record was just refreshed.
                        if (!sv._targets.ContainsKey(_item))
                        {
                            _item.AddBuffComeRoleAI(Buffer.snake);
                            GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "fengdu");
                            obj.transform.SetParent(_item.transform.Find("effect"), false);
                            obj.transform.localPosition = Vector3.zero;
                            GameObject sheduObj = MainGameProp.Inst.CreatEffect("shedu", _item.body.Find("effect"), 0);
                            sheduObj.transform.position = _item.body.position + new Vector3(0, 1, 0);

                            Snake snake = new Snake(Time.time, obj);
                            sv._targets.Add(_item, snake);
                        }
                    }



                    break;
                }
            }
        }

        // Damage is dealt whether or not the poison spread, and the skill then goes straight to
        // recovery in the same frame.
        DamageCalculation();
        skillState = skillStateEnum.FHR;
       

    }
    void TakeEffectContinue()
    {
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }
    void BreakSkill()
    {
    }
    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        
        // The damage goes to the target fixed when the charge ended, the one checked for poison.
        float atk = DamageCalculate(skill);
        _target.HPControl((int)-atk,false,false, skill.releseEffect);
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
