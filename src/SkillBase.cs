using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能基类：不是 MonoBehaviour，由拥有者（AIBase）在 DetectionState 为真时每帧调用 Update。
/// 状态：no →(ReleaseSkill) conjure|spotting；spotting → conjure|breakSkill；breakSkill → no；
/// 其余阶段由子类推进，FHR → wait|no（FastHitRecoverRole），wait → no（WaitTakeRole）。
/// </summary>
public class SkillBase
{
    /// <summary>
    /// Owner AI that drives this skill; all stat lookups and state resets go through it.
    /// </summary>
    protected AIBase myAI;                                  //技能拥有者
    public int skillID;                                     //表中的ID
    protected skillEnum skillenum;                          //技能种类
    public skillEnum Skillenum => skillenum;
    protected skillStateEnum skillState;                    //技能状态

    protected float startTime;                              //释放时间
    protected float plan;                                   //吟唱时间
    protected float fhr;                                    //僵直时间
    protected float duration;                               //持续时间
    protected float CD;                                     //冷却时间
    protected float readNum;                                //读条速度（每秒）
    protected float xuliTime;                               //蓄力时间（ReleaseSkill 的参数）
    public float range;                                     //作用范围

    protected bool isTake;                                  //飞行物或持续效果仍在
    protected bool isRigidity = true;                       //释放时角色僵直
    protected bool isFace;                                  //释放时面向目标
    protected bool isSpotting;                              //目标在范围外时先追踪
    public bool IsRigidity => isRigidity;
    public bool IsFace => isFace;
    public bool IsSpotting => isSpotting;

    protected Vector3 startVec3;

    private bool canClick = true;
    private float cdEndTime;                                //冷却结束时间
    private bool isNeedTarget;                              //指向目标的技能（releseMode 1）没有目标时不能释放
    private List<GameObject> hintList = new List<GameObject>();

    /// <summary>
    /// 按钮可点：冷却已好，且未被置 false（被动技能）。置 true 同时清掉冷却。
    /// </summary>
    public bool isCanClick
    {
        // Both conditions must hold. Clearing canClick blocks the button even once the cooldown
        // has run out.
        get { return canClick && Time.time >= cdEndTime; }
        // Any assignment zeroes cdEndTime, so setting true also makes the skill usable at once.
        set { canClick = value; cdEndTime = 0; }
    }

    /// <summary>
    /// 绑定拥有者，读表（按种类），然后调用一次开始钩子。
    /// </summary>
    public void Init(AIBase owner, skillEnum kind, int id)
    {
        myAI = owner;
        skillID = id;
        skillenum = kind;
        if (kind == skillEnum.role)
        {
            RoleSkill _skill = RoleSkillReader.Lookup(id);
            plan = _skill.plan;
            fhr = _skill.fhr;
            duration = _skill.duration;
            range = _skill.range;
            CD = _skill.CD;
            isFace = _skill.isFace != 0;
            isNeedTarget = _skill.releseMode == 1;
            OnSkillStartPlayer(_skill);
        }
        else if (kind == skillEnum.deadman)
        {
            MonsterSkill _skill = MonsterSkillReader.Lookup(id);
            // ReleseSpd is the wind-up; the stiffness lasts ReleseDelay after it.
            plan = _skill.ReleseSpd;
            // Worked example: ReleseSpd 0.5 and ReleseDelay 0.3 give fhr 0.8.
            fhr = plan + _skill.ReleseDelay;
            duration = _skill.Duration;
            range = _skill.ReleseRange;
            // Read-bar progress per second. For example, plan 0.5 fills at 2 per second. A plan of
            // 0 gives float infinity, not an exception.
            readNum = 1 / plan;
            OnStartDeadman(_skill);
        }
        else
        {
            OnSkillStartBasic();
        }
    }

    /// <summary>
    /// 释放技能：冷却中、指向目标的技能没有目标或消耗不足时拒绝；否则开始冷却，进入聚能（目标在范围外且需追踪时进入 spotting）。
    /// </summary>
    /// <param name="_xuliTime">蓄力时间</param>
    public void ReleaseSkill(float _xuliTime = 0)
    {
        // Checks are short-circuited, so OnConsumptionCalculation runs only when cooldown and
        // target checks pass. A refused release never starts the cooldown.
        if (Time.time < cdEndTime || (isNeedTarget && myAI.targetAI == null) || !OnConsumptionCalculation())
        {
            return;
        }

        float _cd = CD;
        if (skillenum == skillEnum.role)
        {
            // For role skills the table CD is scaled by the player's CD factor. For example, 10 ×
            // 0.8 gives 8 seconds.
            _cd *= ((PlayerAI)myAI).CD;
        }
        else if (skillenum == skillEnum.roleBasics && myAI.atkSpd > 0)
        {
            // For basic attacks the table CD is divided by attack speed, so CD 1 at atkSpd 2 gives
            // 0.5 seconds. The > 0 guard avoids dividing by zero.
            _cd /= myAI.atkSpd;
        }
        cdEndTime = Time.time + _cd;

        xuliTime = _xuliTime;
        startTime = Time.time;
        // Conjure is set before the target hooks, so OnNoTarget and OnReleaseSkill see an active
        // state.
        skillState = skillStateEnum.conjure;
        AIBase _target = myAI.targetAI;
        if (_target == null)
        {
            // The range is truncated for the hook, so 3.7 becomes 3.
            OnNoTarget((int)range);
        }
        else if (isSpotting && Vector3.Distance(_target.body.position, myAI.transform.position) >= range)
        {
            // Spotting only happens with a target at or beyond range and isSpotting set.
            skillState = skillStateEnum.spotting;
        }
        // Runs for both conjure and spotting.
        OnReleaseSkill();
    }

    /// <summary>
    /// 每帧（仅在 DetectionState 为真时由拥有者调用）。
    /// </summary>
    public void Update()
    {
        if (skillState == skillStateEnum.spotting)
        {
            // InteractionManager decides when spotting ends.
            skillState = InteractionManager.Inst.FixedUpdateSkill(this);
            if (skillState == skillStateEnum.conjure)
            {
                // On reaching conjure the clock restarts, so plan and fhr count from arrival in
                // range, not from the press.
                startTime = Time.time;
            }
        }
        // Checked after spotting, so a break returned this frame is handled at once. OnFixedUpdate
        // is then skipped.
        if (skillState == skillStateEnum.breakSkill)
        {
            SkillBreak();
            return;
        }
        // Hints live only through the wind-up (plan seconds after startTime).
        if (hintList.Count > 0 && Time.time - startTime > plan)
        {
            RecycleHint();
        }
        OnFixedUpdate();
    }

    /// <summary>
    /// 技能不在 no 状态
    /// </summary>
    public bool DetectionState()
    {
        return skillState != skillStateEnum.no;
    }

    /// <summary>
    /// 怪物正忙于此技能（常驻的 takeEffect 不算）
    /// </summary>
    public bool DetectionStateDeadman()
    {
        return skillState != skillStateEnum.no && skillState != skillStateEnum.takeEffect;
    }

    /// <summary>
    /// 打断技能（怪物的读条随之隐藏）
    /// </summary>
    public void SkillBreak()
    {
        // Hints go first and the subclass hook second. Only then is the state reset and the
        // owner's read bar closed.
        RecycleHint();
        OnSkillBreak();
        skillState = skillStateEnum.no;
        myAI.ReadingFinish(0, 2);
    }

    /// <summary>
    /// 伤害计算
    /// </summary>
    protected void DamageCalculation()
    {
        OnDamageCalculation(0);
    }

    /// <summary>
    /// 技能数值：atkFx + upgradeFx*(等级-1)；_isNeedAtk 时乘攻击力并波动。
    /// </summary>
    protected float DamageCalculate(RoleSkill _skill, bool _isNeedAtk = true)
    {
        // The skill must already be in PlayerSkillDict; otherwise the dictionary lookup throws.
        int lv = InteractionManager.Inst.follow.PlayerSkillDict[_skill.ID].skillLv;
        // Worked example: atkFx 10, upgradeFx 2 at level 3 gives 10 + 2×2 = 14.
        float num = _skill.atkFx + _skill.upgradeFx * (lv - 1);
        return _isNeedAtk ? Fluctuate(num * myAI.ATK) : num;
    }

    /// <summary>
    /// 攻击波动 ±20%
    /// </summary>
    protected float Fluctuate(float _atk)
    {
        // Unity's float Random.Range includes both ends, so the factor lies in [0.8, 1.2].
        return _atk * Random.Range(0.8f, 1.2f);
    }

    /// <summary>
    /// 僵直结束（plan+fhr 后）：解除僵直，恢复跑/待机动作，飞行物仍在则 wait，否则 no。
    /// </summary>
    protected void FastHitRecoverRole()
    {
        // Recovery comes only after both wind-up and stiffness have passed since startTime.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            InteractionManager.Inst.ControlRoleAnim(InteractionManager.Inst.isMove ? (int)PlayerAnimNumber.Run : (int)PlayerAnimNumber.Idle, false);
            // A live projectile or lasting effect (isTake) holds the skill in wait until
            // WaitTakeRole sees it end.
            skillState = isTake ? skillStateEnum.wait : skillStateEnum.no;
        }
    }

    /// <summary>
    /// 等飞行物结束
    /// </summary>
    protected void WaitTakeRole()
    {
        if (!isTake)
        {
            skillState = skillStateEnum.no;
        }
    }

    /// <summary>
    /// 点是否在拥有者左侧
    /// </summary>
    protected bool IsOnMyLeft(Vector3 _pos)
    {
        // In Unity's left-handed frame, a negative y cross product means left. Facing +z, the
        // point (-1,0,0) gives y = -1.
        return Vector3.Cross(myAI.body.forward, _pos - myAI.body.position).y < 0;
    }

    /// <summary>
    /// 圆形提示（半径 range），显示 plan 秒
    /// </summary>
    protected void CreatHintRoundness(Vector3 _center)
    {
        GameObject _hint = GetHint("coordinate", _center);
        // Hint meshes are scaled on x and z only; height stays 1.
        _hint.transform.localScale = new Vector3(range, 1, range);
    }

    /// <summary>
    /// 矩形提示：从拥有者向前，长 range
    /// </summary>
    protected void CreatHintRectangle()
    {
        CreatHintRectangle(myAI.Forward.position);
    }

    /// <summary>
    /// 矩形提示：从拥有者指向 _toward，长 range
    /// </summary>
    protected void CreatHintRectangle(Vector3 _toward)
    {
        GameObject _hint = GetHint("straight", myAI.body.position);
        // Both the hint and the look point sit at y 0, so the hint only turns about the vertical
        // axis.
        _hint.transform.LookAt(new Vector3(_toward.x, 0, _toward.z));
        _hint.transform.localScale = new Vector3(range, 1, range);
    }

    /// <summary>
    /// 扇形提示：在 _origin 沿拥有者朝向，半径 range
    /// </summary>
    protected void CreateHintSector(Vector3 _origin)
    {
        GameObject _hint = GetHint("sector", _origin);
        Vector3 _forward = myAI.body.forward;
        // The owner's forward is flattened so a tilted body does not tip the sector.
        _hint.transform.LookAt(_hint.transform.position + new Vector3(_forward.x, 0, _forward.z));
        _hint.transform.localScale = new Vector3(range, 1, range);
    }

    /// <summary>
    /// 点是否在扇形内：_heading 为自 +z 顺时针的朝向角，_angle 为扇形张角（度）。
    /// </summary>
    protected bool PointInSector(Vector3 _origin, float _radius, float _heading, float _angle, Vector3 _point)
    {
        Vector3 _dir = _point - _origin;
        // Height is ignored; only ground distance and angle count.
        _dir.y = 0;
        if (_dir.magnitude > _radius)
        {
            return false;
        }
        // For example, heading 90 points along +x, and angle 60 accepts points within 30° of it.
        return Vector3.Angle(_dir, Quaternion.Euler(0, _heading, 0) * Vector3.forward) <= _angle / 2;
    }

    GameObject GetHint(string _name, Vector3 _pos)
    {
        GameObject _hint = ObjectPool.GetInstance().GetObj(objectResourcesEnum.HintEffect.ToString(), _name);
        // Every hint is placed on the ground plane. It is tracked so Update or SkillBreak can
        // recycle it.
        _hint.transform.position = new Vector3(_pos.x, 0, _pos.z);
        hintList.Add(_hint);
        return _hint;
    }

    void RecycleHint()
    {
        foreach (GameObject item in hintList)
        {
            ObjectPool.GetInstance().RecycleObj(item);
        }
        // Clearing makes a second call a no-op.
        hintList.Clear();
    }

    /// <summary>
    /// 子类里不带限定的 Destroy
    /// </summary>
    protected static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    protected virtual void OnSkillStartPlayer(RoleSkill _skill) { }
    protected virtual void OnStartDeadman(MonsterSkill _skill) { }
    protected virtual void OnSkillStartBasic() { }
    protected virtual void OnReleaseSkill() { }
    protected virtual void OnNoTarget(int _range) { }
    protected virtual void OnFixedUpdate() { }
    protected virtual void OnDamageCalculation(float _atk) { }
    protected virtual bool OnConsumptionCalculation() { return true; }
    protected virtual void OnSkillBreak() { }
}
