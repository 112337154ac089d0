/*
 * Poison skill that tags enemies for duration seconds each, timed per enemy. When plan has passed,
 * Sing hangs a pooled shedu effect under the hero's target, records it in _targets with the
 * current time and adds Buffer.snake. OnUpdate then runs TakeEffect every frame, which drops
 * entries whose time is up, recycling their effect and removing the buff. It lowers isTake once no
 * entry remains. OnDamageCalculation only logs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-enemy record: when its poison last started and the effect object attached to it.
/// </summary>
public struct Snake
{
    public float startTime;
    public GameObject venomObject;
    public Snake(float _startTime, GameObject _venomObject)
    {
        startTime = _startTime;
        venomObject = _venomObject;
    }

}
public class SnakeVenom : SkillPlayerBase // 蛇毒
{

    RoleSkill skill;
    GameObject venom;

    /// <summary>
    /// One entry per poisoned enemy; a recast on the same enemy reuses its key.
    /// </summary>
    public Dictionary<AIBase, Snake> _targets = new Dictionary<AIBase, Snake>();
    protected override void OnSkillStartPlayer(RoleSkill _skill)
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
            case skillStateEnum.spotting:
                break;
        }
        TakeEffect();
    }

    void Conjure()
    {

        skillState = skillStateEnum.sing;
    }
    void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillState = skillStateEnum.FHR;
            AIBase _target = InteractionManager.Inst.follow.targetAI;
            // A target lost in the cast leaves nothing to poison.
            if (_target == null)
            {
                return;
            }
            venom = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "shedu");
            venom.transform.position = _target.transform.position;
            venom.transform.SetParent(_target.body.Find("effect"));

            if (_targets.ContainsKey(_target))
            {
                // A recast on a tagged enemy only restarts its timer; the stored effect object is
                // kept, and the one just taken goes back to the pool, off the enemy.
                _targets[_target] = new Snake(Time.time, _targets[_target].venomObject);
                ObjectPool.GetInstance().RecycleObj(venom, true);
            }
            else
            {
                Snake snake = new Snake(Time.time, venom);
                _targets.Add(_target, snake);
            }
            _target.AddBuffComeRoleAI(Buffer.snake);
            MainGameProp.Inst.CreatEffect("atked_d", _target.body, 1);
            isTake = true;
        }

    }

    void TakeEffect()
    {
        if (!isTake)
            return;
        // The keys are copied first because entries are removed during the walk, which the
        // dictionary's own key collection would not allow.
        List<AIBase> keys = new List<AIBase>(_targets.Keys);
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            AIBase _target = keys[i];
            // An enemy destroyed since the cast compares equal to null and is dropped without its
            // buff being removed.
            if (_target == null)
            {
                _targets.Remove(_target);
                continue;
            }
            // Timing is per enemy, from its own start. With duration 8, enemy A cast at 10 s and
            // enemy B cast at 14 s end at 18 s and 22 s; recasting A at 16 s moves its end to 24
            // s.
            if (Time.time - _targets[keys[i]].startTime >= duration) //出血开始时间+持续时间
            {
                // The effect is found by path, as the child named shedu under the body's effect
                // transform, rather than through the stored venomObject.
                Transform _venom = _target.body.Find("effect/shedu");
                if (_venom != null)
                {
                    ObjectPool.GetInstance().RecycleObj(_venom.gameObject);
                }
                keys[i].RemoveBuffer(Buffer.snake);
                _targets.Remove(keys[i]);
            }
        }

        if (_targets.Count == 0)
        {
            Debug.LogError("没有中毒对象");
            isTake = false;
        }

    }
    void TakeEffectContinue()
    {

    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            // After plan + fhr the AI held in InteractionManager.Inst.follow is freed; the state
            // ends only once no enemy is poisoned and myAI is not rigid.
            InteractionManager.Inst.follow.isRigidity = false;
        }
        if (!isTake && !myAI.isRigidity)
        {
            skillState = skillStateEnum.no;
        }
    }

    void BreakSkill()
    {
    }


    protected override void OnDamageCalculation(float _atk)
    {
        Debug.Log("蛇毒");
    }

    protected override bool OnConsumptionCalculation()
    {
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
