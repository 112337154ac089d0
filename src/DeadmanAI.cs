/*
 * Enemy monster AI built on AIBase. OnBorn loads stats from DeadmanReader and adjusts HP for the
 * followed player's buffs, and StartNature then applies the level multiplier and tuning.
 * Subclasses call DeadmanUpdate from Update: in the spotting state the monster chases the player,
 * uses a random special skill when in skillRange and off cooldown, or else uses the basic attack
 * within mAgentRange. It stays in atk until its skills finish, then pauses in atkIdle. If it loses
 * the player it wanders between random nearby points. When HP reaches zero, OnDie freezes its
 * state, and after timers it grants awards, returns to the pool and calls DestroyMe.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeadmanAI : AIBase
{

    public Deadman DeadMan { get { return deadman; } }

    public deadmanState State { get { return state; } }

    protected Deadman deadman;

    protected deadmanState state;

    /// <summary>
    /// Time of the last StateChange, or of death as set in OnDie; every timed transition and both
    /// death timers measure from it.
    /// </summary>
    private float stateTime;

    /// <summary>
    /// Time of the last special skill; it starts at 0, so the first one waits until Time.time
    /// exceeds skillReleseInterval.
    /// </summary>
    private float skillTime;

    private float skillReleseInterval = 5f;

    /// <summary>
    /// Number of wander legs allowed before giving up; a value of 0 or less turns off the
    /// lose-track branch in Spotting.
    /// </summary>
    private float fireInterval;

    private float spottingIdleTime = 5f;

    private float spottingWaitTime = 1f;

    /// <summary>
    /// Distance to the player beyond which a monster that has already spotted it stops chasing and
    /// starts wandering.
    /// </summary>
    private float spottingMissDis;

    private float spottingScope;

    private int getExp;

    private int getMoney;

    private int talentDrop;

    private float talentDropPercent;

    /// <summary>
    /// Indices into skillList that ReleaseSkills may pick; index 0, the basic attack, is never
    /// added.
    /// </summary>
    private List<int> accordSkill = new List<int>();

    /// <summary>
    /// Largest radius of the random wander point chosen in BeforeSpottingIdle.
    /// </summary>
    private float r = 5;
    /// <summary>
    /// Spawn position; the monster walks back here while the player is missing or dead.
    /// </summary>
    private Vector3 bornVe3;
    /// <summary>
    /// Set on units spawned by a splitting parent; these are not counted by MapManager.DieNum, and
    /// several subclasses skip their award.
    /// </summary>
    public bool isDivided;

    private float rigidityTime;

    private float rigidityStartTime;

    /// <summary>
    /// Becomes true once the player is within 6 units; a monster must have spotted the player
    /// before it can lose track of it.
    /// </summary>
    private bool hasSpotted = false;

    private Vector3 OnIdlePos;
    /// <summary>
    /// Destination of the current wander leg, an offset from where that leg began.
    /// </summary>
    private Vector3 OnIdlePos_will;
    private bool isWill;
    /// <summary>
    /// Wander legs taken in the current lose-track episode; any state other than spottingIdle or
    /// spottingMiss resets it.
    /// </summary>
    private int IdleTime;

    #region 生命周期
    protected override void OnBorn()
    {
        anim = transform.Find("body").GetComponent<Animator>();

        deadman = DeadmanReader.Lookup(roleID);
        speedMax = deadman.speed;

        maxHp = deadman.hp;
        // Buffs on the followed player scale HP; with both buffs active, 1000 becomes 900 and then
        // 1080.
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonMonsterHpdown))
        {
            maxHp = (int)(maxHp * .9f);
        }
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonMonsterHpUp))
        {
            maxHp = (int)(maxHp * 1.2f);
        }
        atk = deadman.atk;
        OnSetSkill();
        high = deadman.high;        
        StateChange(deadmanState.spotting);
        SetSpeed(speed);
        vertexUI = UIGameProp.Inst.GetVertexDeadman(deadman);

        OpenOrCloseAI(true);
        // Spotting uses the basic attack within this range.
        mAgentRange = MAgentRangeAtk;
        CameraLookObj(true);
        bornVe3=transform.position;
        isDropChallenge = false;
    }

    /// <summary>
    /// Applies a level's multiplier and behavior tuning; it must run after OnBorn, which would
    /// otherwise reset maxHp to the table value.
    /// </summary>
    public void StartNature(LevelSetting _level)
    {
        StartNature(_level .MosterMulti);
        skillReleseInterval = _level.SkillReleseInterval;
        spottingMissDis = _level.SpottingMissDis;
        fireInterval = _level.FireInterval;
        getExp = _level.Exp;
        getMoney = _level.MoneyDrop;
        talentDrop = _level.TalentDrop;
        talentDropPercent = _level.TalentDropPercent;
    }


    public void StartNature(float _number)
    {
        mosterMulti = _number;
        // Example: table HP 1000 with multiplier 1.5 gives maxHp 1500, and atk is scaled by the
        // same factor.
        maxHp = (int)(maxHp * mosterMulti);
        atk = atk * mosterMulti;
        ReviveAll();
    }

    protected void DeadmanUpdate()
    {
        OnUpdate();
        // While dead, stateTime holds the time of death, so the marker is returned after 0.5 s and
        // the award, wave update and pooling happen after 3 s.
        if (HP <= 0)
        {
            if (Time.time - stateTime > 0.5f && vertexUI != null)
            {
                UIGameProp.Inst.RecycleVertexDeadman(deadman, vertexUI.gameObject);
                // Cleared so the marker is returned only once.
                vertexUI = null;
            }

            if (Time.time - stateTime > 3)
            {
                OnAward();
                MapManager.Inst.UpdateWavePicking(false);
                ObjectPool.GetInstance().RecycleObj(gameObject);

                // DestroyMe removes the subclass component, which ends these Update calls.
                DestroyMe();
            }
            return;
        }
        // With no living player to chase, the monster heads back to its spawn point.
        if (InteractionManager.Inst.follow == null || InteractionManager.Inst.follow.HP <= 0)
        {
            AIMove(bornVe3);
            return;
        }

        if (!isRigidity)
        {
            WayFinding();
        }
        // Ends hit stun: once isRigidity has been cleared, leave the idle state and restore full
        // speed.
        if (!isRigidity && state == deadmanState.idle)
        {
            StateChange(deadmanState.spotting);
            SetSpeed(speedMax);
            Debug.LogError("gtmd");            
        }
    }

    protected override void OnSetSkill()
    {
        List<int> _skillIDs = PublicFunction.SplitStringToInt(deadman.skillList);
        skillList.Add(GameProp.Inst.AgainSkill(this, skillEnum.deadmanBasics, deadman.atkFx));//技能列表添加基础攻击技能
        for (int i = 0; i < _skillIDs.Count; i++)
        {
            int ID = _skillIDs[i];
            // A zero ID is skipped and no skill is created for it.
            if (ID == 0)
            {
                continue;
            }

            SkillBase skill = GameProp.Inst.AgainSkill(this, skillEnum.deadman, ID);
            skillList.Add(skill);
            // Only skills still typed deadman after creation can be picked by ReleaseSkills; other
            // types stay in skillList, for example on-death skills that OnDie releases.
            if (skill.Skillenum == skillEnum.deadman)
            {
                //仅显示deadman类型并且可以手动释放技能
                accordSkill.Add(skillList.Count - 1);//技能列表编号为匹配玩家技能列表设定编号
            }

        }

    }

    #endregion

    #region 状态控制

    /// <summary>
    /// Hit stun: holds the monster in idle and interrupts any running deadman skill.
    /// </summary>
    protected override void OnGetAtk(float _timer)
    {
        isRigidity = true;
        rigidityTime = _timer;
        rigidityStartTime = Time.time;
        StateChange(deadmanState.idle);

        foreach (SkillBase skill in skillList)
        {
            if (skill.Skillenum == skillEnum.deadman && skill.DetectionState())
            {
                skill.SkillBreak();
            }
        }
    }

    /// <summary>
    /// Ends stun directly and resets the animator before resuming the chase.
    /// </summary>
    public void NoActRecover()
    {
        isRigidity = false;
        anim.SetInteger("state", 0);
        StateChange(deadmanState.spotting);
    }
    #endregion
    protected virtual void WayFinding()
    {
        switch (state)
        {
            case deadmanState.spotting:
                Spotting();
                break;

            case deadmanState.spottingIdle:
                SpottingIdleWait();
                break;

            case deadmanState.spottingMiss:
                SpottingMiss();
                break;

            case deadmanState.atk:
                Atk();
                break;

            case deadmanState.atkSkill:
                Atk();
                break;

            case deadmanState.atkIdle:
                AtkIdle();
                break;

            case deadmanState.idle:
                Idle();
                break;

            default:
                break;
        }
    }

    #region AI状态机

    protected virtual void Spotting()
    {
        if (InteractionManager.Inst.follow == null)
        {
            return;
        }

        Vector3 player = InteractionManager.Inst.follow.transform.position;

        float disMods = Vector3.Distance(transform.position, player);

        // For atkSpeed seconds after entering spotting the monster only moves, which spaces out
        // its attacks.
        if (Time.time - stateTime < deadman.atkSpeed)
        {
            AIMove(player);
        }
        else if (disMods > spottingMissDis && hasSpotted && fireInterval > 0)
        {
            // The player went past spottingMissDis after being spotted, and lose-track is enabled:
            // start wandering.
            StateChange(deadmanState.spottingIdle);
        }
        else if (disMods < deadman.skillRange && IsCanSkill())
        {
            // Special skills take priority over the basic attack whenever the player is inside
            // skillRange.
            ReleaseSkills();
            StateChange(deadmanState.atkSkill);
        }
        else if (disMods <= mAgentRange)
        {
            ReleaseSkillsBasic();
            StateChange(deadmanState.atk);
        }
        else
        {
            AIMove(player);
        }

        // A monster that never got within 6 units keeps chasing at any distance.
        if (!hasSpotted && disMods < 6)
        {
            hasSpotted = true;
        }

    }

    private bool IsCanSkill()
    {
        // Example: with an interval of 5 and the last skill at t=10, a skill is allowed just after
        // t=15, provided any selectable skill exists.
        if (Time.time - skillTime > skillReleseInterval && accordSkill.Count > 0)
        {
            return true;
        }

        return false;
    }

    private void ReleaseSkillsBasic()
    {
        SkillBase skillBase = skillList[0];//第0个是基础动作技能
        skillBase.ReleaseSkill();
    }

    private void ReleaseSkills()
    {
        // Integer Range excludes the maximum, so each entry of accordSkill can be chosen.
        int randomIndex = Random.Range(0, accordSkill.Count);
        int selectNum = accordSkill[randomIndex];//对应技能列表号(技能列表有基础技能占据第0号位置)
        skillList[selectNum].ReleaseSkill();
        skillTime = Time.time;
    }

    protected virtual void SpottingMiss()
    {
        if (InteractionManager.Inst.follow == null)
        {
            return;
        }

        Vector3 player = InteractionManager.Inst.follow.transform.position;

        float disMods = Vector3.Distance(transform.position, player);

        // With fireInterval 3, legs 1 and 2 are walked and the third is dropped at once;
        // hasSpotted is cleared, so the chase continues until the player is within 6 units again.
        if (IdleTime >= fireInterval)
        {
            hasSpotted = false;
            StateChange(deadmanState.spotting);
        }
        else if(disMods<6)
        {
            // The player came close again: resume chasing without clearing hasSpotted.
            StateChange(deadmanState.spotting);
        }
        else 
        {
            AIMove(OnIdlePos_will);
            // A leg ends on arrival within 1 unit or after 5 seconds; spottingIdle then waits
            // spottingWaitTime before the next leg.
            if (Vector3.Distance(transform.position, OnIdlePos_will) < 1f || Time.time - stateTime > 5)
            {
                StateChange(deadmanState.spottingIdle);
            }
        }


    }

    private void SpottingIdleWait()
    {
        if (Time.time - stateTime > spottingWaitTime)
        {
            StateChange(deadmanState.spottingMiss);
        }
    }

    protected virtual void Atk()
    {
        // The monster stays in atk or atkSkill while any non-passive skill reports that it is
        // still running, then cools down in atkIdle.
        bool anySkill = false;

        foreach (SkillBase skill in skillList)
        {
            if (skill.DetectionStateDeadman() && skill.Skillenum != skillEnum.deadmanPASV)
            {
                anySkill = true;
                break;
            }
        }

        if (!anySkill)
        {
            StateChange(deadmanState.atkIdle);
        }
    }

    protected virtual void AtkIdle()
    {
        // Short 0.3 s pause after an attack before searching again.
        if (Time.time - stateTime > 0.3f )
        {
            StateChange(deadmanState.spotting);
        }
    }
    protected virtual void AtkSkillIdle()
    {
        if (Time.time - stateTime > 0.3f )
        {
            StateChange(deadmanState.spotting);
        }
    }

    protected virtual void Idle()
    {

    }


    #endregion

    #region 状态表现
    private void StateChange(deadmanState _state)
    {
        // 90 is the value OnDie sets; once dead, no state change is accepted.
        if (anim.GetInteger("state") == 90)
        {
            Debug.Log("人物已死亡，不接受任何状态改变");
            return;
        }

        if (_state != deadmanState.spottingIdle && _state != deadmanState.spottingMiss)
        {

            // Keeps the wander count only across consecutive spottingIdle and spottingMiss states.
            IdleTime = 0;
        }

        state = _state;
        // Every timed check in the state machine reads from this.
        stateTime = Time.time;

        switch (_state)
        {
            case deadmanState.atk:
                anim.SetInteger("state", 101);
                SetSpeed(0);
                break;

            case deadmanState.atkSkill:
                anim.SetInteger("state", 1001);
                SetSpeed(0);
                break;

            case deadmanState.spotting:
                anim.SetInteger("state", 11);
                SetSpeed(speed );
                break;

            case deadmanState.spottingIdle:
                IdleAnim();

                break;

            case deadmanState.atkIdle:
                IdleAnim();
                break;

            case deadmanState.spottingMiss:
                BeforeSpottingIdle();
                break;

            case deadmanState.idle:
                anim.SetInteger("state", -1);
                SetSpeed(0);
                break;

            default:
                break;
        }
    }



    private void IdleAnim()
    {
        anim.SetInteger("state", 0);
        SetSpeed(0);
    }

    //优化，预算出Miss的点与知道自己移动到指定点
    private void BeforeSpottingIdle()
    {

        OnIdlePos = transform.position;
        // Example: radius 3 and an angle of 90 degrees give an offset of about (0, 0, 3); the
        // radius lies in [2, r] and the angle is a whole degree from 0 to 359.
        float radius = Random.Range(2f, r);

        float angle = Random.Range(0,360)*Mathf.Deg2Rad;

        float x = Mathf.Cos(angle) * radius;
        float z = Mathf.Sin(angle) * radius;

        OnIdlePos_will = OnIdlePos + new Vector3(x,0,z);

        anim.SetInteger("state", 11);
        // Wander at 70% speed, and count this leg for SpottingMiss.
        SetSpeed(speed *.7f);
        IdleTime ++;
    }


    #endregion

    #region 死亡奖励

    protected override void OnDie()
    {
        CameraLookObj(false);
        // Split-off units don't add to the map's death count.
        if (!isDivided)
        {
            MapManager.Inst.DieNum();
        }

        // From here on, StateChange refuses every change.
        anim.SetInteger("state", 90);
        OpenOrCloseAI(false);
        // Starts the 0.5 s and 3 s death timers in DeadmanUpdate.
        stateTime = Time.time;
        Transform effect = transform.Find("effect/julongshixian");
        if (effect != null)
        {
            effect.gameObject.SetActive(false);
        }
        // Running skills are interrupted and idle on-death skills fire; an on-death skill that is
        // already running gets interrupted rather than released.
        foreach (SkillBase skill in skillList)
        {
            if (skill.DetectionState())
            {
                skill.SkillBreak();
            }
            else if (skill.Skillenum == skillEnum.deadmanDie)
            {
                skill.ReleaseSkill();
            }
        }
        // Table type 3 counts toward the boss challenge and other types toward the kill challenge.
        if (DeadmanReader.Lookup(RoleID).type == 3)
        {
            ChallengeManager.Inst.SetChallenge(ChallengeType.BossChallenge);
        }
        else
        {
            ChallengeManager.Inst.SetChallenge(ChallengeType.KillChallenge);
        }

        // OnBorn clears isDropChallenge, so this fires only when other code has set it during this
        // life.
        if(isDropChallenge)
        {
            RandomEventManage.Inst.ChallengeBorn(transform);
            isDropChallenge = false;
        }
    }

    public void CameraLookObj(bool _isLook)
    {
        if (_isLook == true)
        {
            UIGameProp.Inst.EnjoinShowHint(transform);
        }
        else
        {
            UIGameProp.Inst.RemoveShowHint(transform);

        }
    }

    protected virtual void OnAward()
    {

        List<RoleTalent> talentList = new List<RoleTalent>();

        // Example: talentDrop 3 with talentDropPercent 0.25 gives three independent 25% rolls; a
        // null from DropRoleTalent adds nothing.
        for (int i = 0; i < talentDrop; i++)
        {
            if (Random.Range(0, 1f) < talentDropPercent)
            {
                RoleTalent roleTalent = GameProp.Inst.DropRoleTalent();
                if (roleTalent != null)
                {
                    talentList.Add(roleTalent);
                }
            }
        }

        // The pickup is created only when the monster gives experience; money and talents still go
        // to the award pool.
        if (getExp > 0)
        {
            GetAwardManager.Inst.CreatAward(transform.position, 0);
        }
        GameProp.Inst.SetAwardPool(getMoney, getExp, talentList);
    }
    #endregion

    /// <summary>
    /// Grants the award without the death sequence.
    /// </summary>
    public void Drop2()
    {
        OnAward();
    }
    /// <summary>
    /// Subclasses remove their own component here; the base does nothing.
    /// </summary>
    protected virtual void DestroyMe()
    {

    }

    /// <summary>
    /// On game exit, give back the marker if it is still held and remove the component, granting no
    /// award.
    /// </summary>
    protected override void OnExitGame()
    {
        if (vertexUI != null)
        {
            UIGameProp.Inst.RecycleVertexDeadman(deadman, vertexUI.gameObject);
        }
        DestroyMe();
    }
}
