/*
 * Shared behaviour for the player (roleState role) and monsters (roleState deadman): health and
 * mana, buffers, damage resolution, NavMeshAgent movement and the floating bar in vertexUI. Born
 * has to run first: it fetches the agent and child transforms, calls the OnBorn override, which
 * must leave maxHp, maxMp and vertexUI set, then fills hp and mp and sets the agent speed.
 * OnUpdate, which this class never calls itself, moves the bar, ticks skills and applies timed
 * buffer effects. HPControl is the main path for damage and healing; it reads buffers both on this
 * AI and on InteractionManager.Inst.follow. Buffers live in bufferList, with optional expiry
 * records in buffStructs, and OnBuffAdded and OnBuffRemoved apply and undo their stat changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
//##怪物AI基础类      
//初始化信息、怪物状态、怪物技能、怪物特效、怪物功能、怪物移速
public class AIBase : MonoBehaviour
{
    #region 基础

    //移动代理
    NavMeshAgent mAgent;

    //代理范围
    protected float mAgentRange;

    /// <summary>
    /// Born turns this NavMeshSourceTag off, and nothing else in the class turns it back on.
    /// </summary>
    NavMeshSourceTag sourceTag;

    //特效容器
    protected Transform effect;

    //朝向方向
    protected Transform forward;

    //碰撞控制器
    protected ColReturn col;

    //水域
    public List<Transform> waters = new List<Transform>(); //卡在水里才加入这个列表

    //攻击或跟随对象
    public AIBase targetAI;

    //血条
    protected Transform vertexUI;

    //死神是否有了血量显示
    bool isDeadmanOpenHP = false;

    //怪物各种状态
    public roleEnum roleState;

    //怪物id
    protected int roleID;

    //是否硬直
    public bool isRigidity = false;

    //减伤
    protected float DR = 0;

    public float cdr = 0;

    /// <summary>
    /// A fraction read by HPControl's first dodge roll on the player: 0.15 lets rolls 0 to 15 out
    /// of 0 to 99 cancel a hit.
    /// </summary>
    public float dodge = 0;

    public bool isFirstHit = true;

    protected float mosterMulti = 0;

    public bool isDropChallenge = false;
    #endregion

    #region 描述

    //最大生命值
    protected int maxHp;

    //生命值
    protected float hp;

    //最大魔法值
    protected int maxMp;

    //魔法值
    float mp;

    //debuff购物记时
    float timer;

    /// <summary>
    /// Clock for the two-second tick in BufferUpdate.
    /// </summary>
    float timer2;

    /// <summary>
    /// Clock for the three-second knight_invicible expiry; OnBuffAdded also resets it when that
    /// buffer arrives.
    /// </summary>
    float timer3;

    //buffer记时
    float timerBuffer;

    /// <summary>
    /// Reset to 0 when fivestrike is added; this class does not count it up.
    /// </summary>
    public int fiveStrikeTime = 0;

    #endregion

    #region 战斗

    //攻击力
    protected float atk;

    //攻击速度
    public float atkSpd;

    //金币掉落
    public float goldDrop;

    // 动画机
    public Animator anim;

    //是否死亡
    protected bool isDie;

    //名字容器
    public virtual string Name { get; }

    //人物高度(摄像机跟随计算)
    protected float high = 1.5f;

    public AIBase()
    {
        // Name is a get-only auto-property, so only a constructor can set it; it takes the runtime
        // type's name, e.g. "DeadmanAI" for that subclass.
        Name = GetType().Name;
    }

   /// <summary>
   /// Local position of the "player" child under the followed body, captured in Born for the
   /// player; the water buffers lower the model from this value and put it back.
   /// </summary>
   Vector3 playerOriPos = Vector3.zero;   //playar 坐标备份

    /// <summary>
    /// 角色的减益状态
    /// </summary>
    public List<Buffer> bufferList = new List<Buffer>();

    /// <summary>
    /// Expiry records for buffers added with a nonzero duration through AddBuffComeRoleAI;
    /// BufferUpdate removes the buffer and its record once the duration has passed.
    /// </summary>
    public List<BuffStruct> buffStructs = new List<BuffStruct>();
    /// <summary>
    /// 放技能容器
    /// </summary>
    public List<SkillBase> skillList = new List<SkillBase>();

    #endregion

    #region 移动运动

    /// <summary>
    /// 将水域中的怪物拉回来
    /// </summary>
    Vector3 waterPos = Vector3.zero;
    #endregion

    //判断是减益状态还是加益状态
    Dictionary<Buffer, BuffStruct> buffs = new Dictionary<Buffer, BuffStruct>();

    //最大速度
    protected float speedMax = 0.1f;

    #region 


    /// <summary>
    /// 移动速度
    /// </summary>
    public float MAgentSpeed
    {
        // The agent's speed as last written by SetSpeed, which callers here feed from the
        // buffer-adjusted speed property.
        get { return mAgent.speed; }
    }

    /// <summary>
    /// 攻击范围判断
    /// </summary>
    protected float MAgentRangeAtk
    {
        // Radius 0.5 gives 0.5 × 1.5 + 1 = 1.75.
        get { return mAgent.radius* 1.5f+1f; }
    }

    /// <summary>
    /// 普通范围判断
    /// </summary>
    public float MAgentRange
    {
        // Radius 0.5 gives 0.75 + 2.5 = 3.25, which is 1.5 more than MAgentRangeAtk for any
        // radius.
        get { return mAgent.radius * 1.5f + 2.5f; }
    }

    /// <summary>
    /// 种子效果容器
    /// </summary>
    public Transform Effect
    {
        get { return effect; }
    }

    /// <summary>
    /// 朝向效果容器
    /// </summary>
    public Transform Forward
    {
        get { return forward; }
    }

    /// <summary>
    /// 获取碰撞判定
    /// </summary>
    public ColReturn Col
    {
        get
        {
            return col;
        }
    }

    /// <summary>
    /// 初始化怪物
    /// </summary>
    public void Born(roleEnum _roleState,int _roleID)
    {
        //初始化
        mAgent = GetComponent<NavMeshAgent>();
        // Born has to run before anything that uses mAgent, col, effect or forward, because they
        // stay null until here.
        sourceTag = GetComponent<NavMeshSourceTag>();
        sourceTag.enabled = false;
        roleState = _roleState;
        roleID = _roleID;
        effect = transform.Find("effect");
        forward = transform.Find("forward");
        // Find returns null for a missing child; effect and forward can end up null, but a missing
        // "collider" child throws here because its gameObject is read at once.
        col = transform.Find("collider").gameObject.AddComponent<ColReturn>();
        waters = new List<Transform>();

        // The override runs before hp and mp are filled from maxHp and maxMp and before vertexUI
        // is read, so it has to leave both maxima and vertexUI ready.
        OnBorn();

        //注册信息
        hp = maxHp;
        mp = maxMp;

        vertexUI.Find("hp").GetComponent<Image>().fillAmount = 1;

        // In negated form: only a monster whose roleID is 16 keeps the agent as it was; every
        // other AI gets it enabled.
        if (roleState != roleEnum.deadman || roleID != 16)
        {
            mAgent.enabled = true;
        }


        //玩家注册信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage();

            //玩家保存坐标（为了取消双刀的效果记录）
            playerOriPos = InteractionManager.Inst.follow.body.Find("player").localPosition;
        }
        //移动速度
        SetSpeed(speed);
    }

    /// <summary>
    /// 产生怪物
    /// </summary>
    protected virtual void OnBorn()
    {

    }

    /// <summary>
    /// 设置导航开关
    /// </summary>
    public void SetNav(bool _isNav)
    {
        mAgent.enabled = _isNav;
    }

    /// <summary>
    /// 当前对象的物体
    /// </summary>
    public Transform body
    {
        get { return gameObject.transform; }
    }

    /// <summary>
    /// 血条引用
    /// </summary>
    public Transform VertexUI
    {
        get { return vertexUI; }
    }
    #endregion

    #region 描述
    /// <summary>
    /// 怪物ID
    /// </summary>
    public int RoleID
    {
        get { return roleID; }
    }

    public float MosterMulti
    {
        get { return mosterMulti; }
    }
    /// <summary>
    /// 设置技能
    /// </summary>
    protected virtual void OnSetSkill()
    {

    }

    /// <summary>
    /// 最大生命值
    /// </summary>
    public int MaxHp
    {
        get { return maxHp; }
    }

    /// <summary>
    /// 生命值
    /// </summary>
    public float HP
    {
        get { return hp; }
    }

    /// <summary>
    /// _hp is a signed change, negative for damage and positive for healing. Damage goes through
    /// early exits (dead target, invincibility, dodge), then the player's damage reduction, then
    /// the multipliers gathered from this AI's and the followed player's buffers, then the
    /// demonKill roll. hp then changes and is clamped, and a result at or below 0 either spends the
    /// knight buffer or kills. _isLeft enables the leftshield reduction, isDot exempts the hit from
    /// dodging and from the reduction step, atkedEffect picks the hit effect.
    /// </summary>
    public float HPControl(float _hp,bool _isLeft=false,bool isDot= false,int atkedEffect = 0)
    {
        // The first call on a monster reveals its bar even when it heals or is already dead,
        // because this check runs before the isDie exit.
        if (roleState == roleEnum.deadman && !isDeadmanOpenHP)
        {
            isDeadmanOpenHP = true;
            UIGameProp.Inst.OpenOrCloseHP(vertexUI.transform, true);
        }

        //角色死了
        if (isDie)
        {
            // A dead AI ignores the change entirely and reports 0.
            return 0;
        }

        //伤害加成百分比（独守buff）
        float multiAtk = 1;

        //减伤系数
        float dr = 1;
        // dr starts at 1 and alter_rd and leftshield multiply it down below, but it only reaches
        // the damage in the player's non-dot branch further down; for a monster it has no effect.
        if (roleState == roleEnum.role)
            dr = InteractionManager.Inst.follow.DamageReduce;

        // Each check in the loop needs _hp < 0, so healing passes straight through. Entries are
        // visited in list order and the first invincibility-type entry returns 0 at once, so
        // multipliers from entries after it are not collected.
        foreach (var item in bufferList)
        {
            if (_hp < 0)
            {
                // The hit is cancelled outright; on a monster the audio named "38" also plays.
                if (item == Buffer.cloaking|| item == Buffer.invincible|| item == Buffer.invincibleIng || item == Buffer.knight_invicible)
                {
                    if (roleState == roleEnum.deadman)
                    {
                        MainGameProp.Inst.CreatAudio("38");

                    }
                    return 0;
                }
                else if (item == Buffer.flash_invincible)
                {
                    UIGameProp.Inst.GetBufferEffect(roleState, vertexUI.Find("state"), "roleDodge", 0, "roleDodge");
                    // flash_invincible absorbs one hit and is removed. The return right after
                    // RemoveBuffer ends the foreach before the changed list would be enumerated
                    // again, which would throw InvalidOperationException.
                    RemoveBuffer(Buffer.flash_invincible);
                    return 0;
                }
                else if (item == Buffer.alter_rd)
                {
                    // The result is divided by 100 and used as a percent: a value of 30 gives dr
                    // *= 0.7. The value comes from the followed player's skill 43 level, whichever
                    // AI is hit.
                    dr *= (1 - RoleDamageCalculation(43) / 100);
                }
                else if (item == Buffer.leftshield && _isLeft)
                {
                    dr *= (1 - RoleDamageCalculation(49) / 100);
                }
                else if (item == Buffer.hare && !bufferList.Contains(Buffer.hareUp))
                {
                    //兔子状态解除
                    var skill = InteractionManager.Inst.follow.GetDict<SkillBase>(44, PlayerDictType.skillBase);
                    // Being hit with hare but without hareUp releases skill 44 from the player's
                    // dictionary; this entry leaves the damage itself unchanged.
                    if (skill != null)
                    {
        
                        skill.ReleaseSkill(0);
                    }
                }
                else if (item == Buffer.dragonview)
                {
                    //龙眼的技能加成
                    multiAtk *= 1.2f;
                }
                else if (item == Buffer.bigthunder)
                {
                    // dragonview and bigthunder stack: both present gives 1.2 × 1.2 = 1.44.
                    multiAtk *= 1.2f;
                }
            }
        }

        //暗魔恶魔boss交给你的伤害加成------怪物受击加成
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonBossDamageDown) && DeadmanReader.Lookup(RoleID).type == 3 && roleState == roleEnum.deadman)
        {
            // multiAtk is only applied inside the damage branch below, so these player-buffer
            // factors leave healing untouched.
            multiAtk *= 0.8f;
        }

        // demonBossDamageDown and demonBossDamageUp can both be on the player; together they give
        // 0.8 × 1.2 = 0.96.
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonBossDamageUp) && DeadmanReader.Lookup(RoleID).type == 3 && roleState == roleEnum.deadman)
        {
            multiAtk *= 1.2f;
        }

        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonDamageDown) && DeadmanReader.Lookup(RoleID).type != 3 && roleState == roleEnum.deadman)
        {
            multiAtk *= 0.8f;
        }

        // challengeDamageDown applies to monsters of any type and stacks with the type-based
        // factors above: with demonDamageDown too, a non-type-3 monster gets 0.8 × 0.8 = 0.64.
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.challengeDamageDown) && roleState == roleEnum.deadman)
        {
            multiAtk *= 0.8f;
        }


        //闪避buffer判定
        if (roleState == roleEnum.role)
        {
            // Only the player can dodge. Three separate rolls on Random.Range(0, 100), which
            // yields 0 to 99, run in turn: the flat dodge field, then the dodge buffer's chance
            // taken from skill 38 without attack scaling, then 20 for demonDodgeUp. The first roll
            // that passes cancels the hit.
            if (_hp < 0)
            {
                //看看有无触发闪避

                if (bufferList.Contains(Buffer.dodge) || dodge > 0 || bufferList.Contains(Buffer.demonDodgeUp))
                {

                    //闪避不作用于dot
                    if (!isDot)
                    {
                        bool isDodge = false;
                        if (UnityEngine.Random.Range(0, 100) <= dodge * 100)
                        {
                            isDodge = true;
                        }
                        else
                        {

                            var num = UnityEngine.Random.Range(0, 100);
                            if (bufferList.Contains(Buffer.dodge) && num <= RoleDamageCalculation(38, false))
                            {
                                isDodge = true;
                            }
                            else
                            {
                                var rate = UnityEngine.Random.Range(0, 100);
                                if (bufferList.Contains(Buffer.demonDodgeUp) && rate <= 20)
                                {
                                    isDodge = true;
                                }
                            }
                        }

                        if (isDodge)
                        {
                            UIGameProp.Inst.GetBufferEffect(roleState, vertexUI.Find("state"), "roleDodge", 0, "roleDodge");

                            //将hp置为0
                            return 0;
                        }
                    }

                }
            }
        }

        // For rightsword, the y of the cross product of the player's forward and the
        // player-to-monster vector is positive when the monster is on the player's right: forward
        // (0,0,1) and offset (1,0,0) give y = 1.
        if(roleState == roleEnum.deadman && _hp<0 && InteractionManager.Inst.follow.bufferList.Contains(Buffer.rightsword))
        {
            Vector3 fromToTarget = InteractionManager.Inst.follow.body.forward;
            Vector3 fromSelfToTarget = body.position - InteractionManager.Inst.follow.body.position;

            //伤害加成
            float y = Vector3.Cross(fromToTarget, fromSelfToTarget).y;

            if (y > 0)
            {
                // A skill 50 value of 25 makes the factor 1.25.
                multiAtk *= 1+ RoleDamageCalculation(50) / 100;
            }
        }



        //伤害减免计算
        if (_hp< 0)
        {
            // For the player's non-dot hits, dr scales the damage, the result is truncated toward
            // zero and kept at no less than 1 damage: -10 with dr 0.73 gives -7.3, stored as -7;
            // -10 with dr 0.05 gives -0.5, raised to -1. The multiplier is applied after that and
            // truncated again: -7 × 1.2 = -8.4 becomes -8.
            if (roleState == roleEnum.role && !isDot)
            {
                float reduced = dr * _hp;

                if (reduced <= -1)
                {
                    _hp =(int) reduced;
                }
                else
                {
                    _hp = -1;
                }

            }
            //再进行伤害倍率的计算
            _hp =(int) (_hp * multiAtk);

            if (atkedEffect != 0)
            {
                //伤害反馈
                string suffix = "0";
                // atkedEffect picks the hit effect prefab name suffix. An unlisted nonzero value
                // ends up with "atked0".
                switch (atkedEffect)
                {
                    case 1:
                        suffix = "";
                        break;
                    case 2:
                        suffix = "_h";
                        break;
                    case 3:
                        suffix = "_b";
                        break;
                    case 4:
                        suffix = "_d";
                        break;
                    case 5:
                        suffix = "_l";
                        break;
                }
                MainGameProp.Inst.CreatEffect("atked" + suffix, body);
            }
        }

        // This is a 10% roll (0–9 < 10) to turn a hit into at least MaxHp damage, so the monster
        // dies. It never hits type 3 monsters, and healing is left as it is.
        if (roleState == roleEnum.deadman && _hp < 0 && InteractionManager.Inst.follow.bufferList.Contains (Buffer.demonKill)&& 
            DeadmanReader.Lookup(RoleID).type != 3 && UnityEngine.Random.Range(0,100)<10)
        {
            // With MaxHp 300, a -50 hit becomes -300 while a -500 hit stays -500.
            _hp = (_hp < -(MaxHp) ? _hp: -(MaxHp));
        }

        // Only damage is truncated to int, so healing keeps fractions: regenerate at 2% of 1234
        // adds 24.68.
        hp += _hp;

        Debug.Log($"hpmax:{MaxHp},hp:{hp}");
        if (hp <= 0)
        {
            // A lethal hit on an AI with the knight buffer spends it: hp returns at half of MaxHp,
            // truncated (301 gives 150), and knight_invicible is added, which BufferUpdate removes
            // about 3 seconds later. The early return skips the generic damage-number effect.
            if (bufferList.Contains(Buffer.knight))
            {
                Debug.Log(hp);
                RemoveBuffer(Buffer.knight);
                AddBuffComeRoleAI(Buffer.knight_invicible);
                MainGameProp.Inst.CreatEffect("sidou", body.Find("effect"), 3);
                hp = (int) (0.5f * MaxHp);
                vertexUI.Find("hp").GetComponent<Image>().fillAmount = hp * 1f / maxHp;
                if (roleState == roleEnum.role)
                {
                    UIGameProp.Inst.UpdateMessage(0);
                }
                return hp;
            }


            // hp is pinned to 0 so the bar shows empty; Die sets isDie, which makes later calls
            // return 0 at the top.
            hp = 0;
            Die();
            // A monster kill lets the followed player's buffers trigger rewards, each with its own
            // roll.
            if (roleState == roleEnum.deadman)
            {
                if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.bloodthirsty))
                {
                    Debug.Log("嗜血buff计算" + name);
                    if (UnityEngine.Random.Range(0, 100) <= 10)
                    {
                        Debug.Log("嗜血");
                        // The positive amount goes through the player's own HPControl as healing,
                        // so its clamp and bar refresh apply.
                        InteractionManager.Inst.follow.HPControl((int)(InteractionManager.Inst.follow.RoleDamageCalculation(37)));
                    }
                }

                //红魔怪物死后，有10%概率为角色恢复25点MP
                if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.manasuck))
                {
                    if (UnityEngine.Random.Range(0, 100) <= 10)
                    {
                        int mpGain = (int)InteractionManager.Inst.follow.RoleDamageCalculation(39);
                        InteractionManager.Inst.follow.MPControl(mpGain);
                        UIGameProp.Inst.GetBufferEffect(roleEnum.role, InteractionManager.Inst.follow.vertexUI.Find("state"), "redroleuctionMp", mpGain, "reductionBlood");
                    }
                }

                //兔子怪物死后,爆炸（怪物死后，对5米内敌人造成80%角色攻击力伤害）
                if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.bodyboom))
                {
                    var ais = InteractionManager.Inst.GetAtkAIs(5, body.position);
                    foreach(var item in ais)
                    {
                        // The blast hits whatever GetAtkAIs returns within radius 5 of the corpse.
                        // This AI is already marked dead, so a call on itself returns 0. A monster
                        // killed by the blast reaches this branch in its own HPControl and can set
                        // off a further blast.
                        item.HPControl((int)-InteractionManager.Inst.follow.RoleDamageCalculation(47)); 
                    }
                }

            }

        }
        else if (hp >= maxHp)
        {
            hp = maxHp;
        }

        ///血条
        vertexUI.Find("hp").GetComponent<Image>().fillAmount = hp * 1f / maxHp;

        //判断是否需要特效
        UIGameProp.Inst.GetBufferEffect(roleState, vertexUI.Find("state"), "reductionBlood", (int)_hp, "reductionBlood");

        //主角才更新信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
        }

        // The returned hp is 0 both after a kill and after a cancelled or dodged hit.
        return hp;
    }

    /// <summary>
    /// 生命值控制
    /// </summary>
    /// <param name="_hp">变化量</param>
    public void HPControlNoShow(int _hp)
    {
        // A plain change with no buffers, dodge, multipliers, effects or knight revival: add,
        // clamp to 0..maxHp, and call Die on reaching 0.
        hp += _hp;
        if (hp >= maxHp)
        {
            hp = maxHp;
        }
        else if (hp <= 0)
        {
            hp = 0;
            Die();
        }

        ///血条
        vertexUI.Find("hp").GetComponent<Image>().fillAmount = hp * 1f / maxHp;

        //主角才更新信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
        }
    }

    /// <summary>
    /// 影响生命属性极致
    /// </summary>
    /// <param name="_num"></param>
    /// <param name="_state"></param>
    public void HPControlNoShow(float _num, int _state)
    {
        //具体计算，数量，状态，是否
        Debug.LogError("之前"+hp + "  " + maxHp + "  " + _num + "   " + _state);
        // _state picks the meaning of _num: 0 adds it as a flat amount, 1 adds that fraction of
        // maxHp, 2 sets hp to that fraction, 3 scales maxHp by it; other values only re-clamp and
        // refresh the bar.
        if (_state == 0)
        {
            hp += (int)_num;
        }
        else if (_state == 1)
        {
            // With maxHp 500, _num 0.1 adds 50.
            hp += (int)(_num * maxHp);
        }
        else if (_state == 2)
        {
            hp = (int)(_num * maxHp);
        }else if (_state == 3)
        {
            Debug.Log(_num + ":::::::" + maxHp);
            // maxHp 500 with _num -0.2 becomes 400, and hp above the new maximum is cut down to
            // it.
            maxHp += (int)(_num * maxHp);
            //实时判断
            if (hp >= maxHp)
                hp = maxHp;
        }

        //约束范围
        if (hp >= maxHp)
        {
            hp = maxHp;
        }
        else if (hp <= 0)
        {
            hp = 0;
            Die();
        }
        Debug.LogError("之后" + hp + "  " + maxHp);
        ///血条
        vertexUI.Find("hp").GetComponent<Image>().fillAmount = hp * 1f / maxHp;

        //主角才更新信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
        }
    }

    /// <summary>
    /// 魔法值
    /// </summary>
    public int MaxMP
    {
        get { return maxMp; }
    }

    /// <summary>
    /// 魔法值
    /// </summary>
    public float MP
    {
        get { return mp; }
    }

    /// <summary>
    /// 魔法值控制
    /// </summary>
    /// <param name="_mp">变化值</param>
    public int MPControl(float _mp)
    {
        mp += _mp;
        if (mp <= 0)
        {
            mp = 0;
        }
        else if (mp >= maxMp)
        {
            mp = maxMp;
        }

        ///血条
        vertexUI.Find("mp").GetComponent<Image>().fillAmount = mp * 1f / maxMp;

        //主角才更新信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
        }

        // mp was clamped to 0..maxMp above; the int return truncates, so 10.6 comes back as 10.
        return (int)mp;
    }

    /// <summary>
    /// 魔法值影响属性机制
    /// </summary>
    /// <param name="_hp">变化值</param>
    public void MPControlNoShow(float _num,int _state)
    {
        //数量，状态，是否

        if (_state == 1)
        {
            // Unlike the hp version there is no state 0 branch, so state 0 or any unlisted state
            // only re-clamps mp and refreshes the bar.
            mp += (int)(_num*maxMp);
        }else if (_state == 2)
        {
            mp = (int)(_num * maxMp);
        }else if (_state == 3)
        {
            maxMp+= (int)(_num * maxMp);
            if (mp >= maxMp)
                mp = maxMp;
        }

        //约束范围
        if (mp <= 0)
        {
            mp = 0;
        }
        else if (mp >= maxMp)
        {
            mp = maxMp;
        }
        
        ///血条
        vertexUI.Find("mp").GetComponent<Image>().fillAmount = mp * 1f / maxMp;

        //主角才更新信息
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
        }
    }

    /// <summary>
    /// 满血满蓝状态
    /// </summary>
    public void BackFull()
    {
        // Values are restored for any AI, but the bar images are reset only for the player; a
        // monster's bars keep their old fill until its next HP or MP change.
        hp = maxHp;
        mp = maxMp;
        isRigidity = false;

        GameProp.Inst.isUpdate = true;

        //主角刷新UI状态
        if (roleState == roleEnum.role)
        {
            UIGameProp.Inst.UpdateMessage(0);
            vertexUI.Find("hp").GetComponent<Image>().fillAmount = 1;
            vertexUI.Find("mp").GetComponent<Image>().fillAmount = 1;
        }
    }

    /// <summary>
    /// 满血蓝状态
    /// </summary>
    public void BackFullMP()
    {
        mp = maxMp;

        vertexUI.Find("mp").GetComponent<Image>().fillAmount = 1;
    }

    /// <summary>
    /// 血条跟随
    /// </summary>
    void BloodArticleFollowing()
    {
        // The bar is placed at the point high units above the pivot; an AI without a bar is
        // skipped.
        if (vertexUI == null)
        {
            return;
        }

        // Screen coordinates are scaled by MainGameProp.screenToCanvas so that the bar's localPosition
        // matches the UI canvas space.
        Vector3 pos = MainGameProp.Inst.cameras.GetCameraGame().WorldToScreenPoint(transform.position + Vector3.up * high);

        pos.x *= MainGameProp.Inst.screenToCanvas.x;

        pos.y *= MainGameProp.Inst.screenToCanvas.y;

        // localPosition also receives the screen point's z, which WorldToScreenPoint sets to the
        // distance from the camera.
        vertexUI.transform.localPosition = pos;
    }


    /// <summary>
    /// 技能update控制
    /// </summary>
    void SkillUpdate()
    {
        // A skill's Update runs only on frames where its DetectionState returns true.
        foreach (var item in skillList)
        {
            if (item.DetectionState())
            {
                item.Update();
            }
        }
    }

    /// <summary>
    /// 读条计时器
    /// </summary>
    /// <param name="_num">几率量</param>
    /// <param name="_state">状态</param>
    public void ReadingFinish(float _num, int _state = 0)
    {
        // Only monsters use this cast bar; _num is the fill fraction from 0 to 1.
        if (vertexUI == null||roleState!=roleEnum.deadman)
        {
            return;
        }

        GameObject Item = vertexUI.Find("amount").gameObject;

        // State 0 shows the bar, 2 hides it, and any other state leaves visibility as it is; the
        // fill is set in every case.
        if (_state == 0)
        {
            Item.SetActive(true);
        }
        else if (_state == 2)
        {
            Item.SetActive(false);
        }

        Item.transform.Find("value").GetComponent<Image>().fillAmount = _num;
    }

    /// <summary>
    /// buffer控制器
    /// </summary>
    void BufferUpdate()
    {
        //存在buffer
        if (bufferList.Count == 0)
        {
            return;
        }

        // A dead AI gets no ticks, and its clocks stop advancing while it stays dead.
        if (isDie)
        {
            return;
        }


        // Three independent clocks: timer fires about every second, timer2 every two and timer3
        // every three, each reset to Time.time when it fires.
        if (Time.time - timer >= 1)
        {
            // HPControl can add or remove buffers during this loop (flash invincibility, knight),
            // so a copy of bufferList is walked.
            foreach (var item in bufferList.ToArray())
            {
                // Burning and snake damage count as dots, so they skip dodging and the reduction
                // step. Their amounts come from the player's skills 2 and 14, whoever carries the
                // buffer.
                if (item == Buffer.burning)
                {
                    //毒火中单个像素的减益
                    HPControl(-(int)InteractionManager.Inst.follow.RoleDamageCalculation(2),false,true);
                    MainGameProp.Inst.CreatAudio(RoleSkillReader.Lookup(2).audio2.ToString());
                }
                if (item == Buffer.snake)
                {
                    //蛇毒每秒减血
                    HPControl(-(int)InteractionManager.Inst.follow.RoleDamageCalculation(14), false, true);
                    MainGameProp.Inst.CreatAudio(RoleSkillReader.Lookup(14).audio2.ToString());
                }


                if (item == Buffer.regenerate)
                {
                    // Regeneration heals 2% of the followed player's MaxHp, not this AI's: 800
                    // gives 16 per tick.
                    HPControl(InteractionManager.Inst.follow.MaxHp*0.02f);
                }
            }
            timer = Time.time;
        }


        // Percent damage here uses this AI's own maxHp: with 500, cobweb takes 25 and cobwebEX 50.
        // Those two are not dots, so on the player they can be dodged and scaled by dr; venomWater
        // and poisionwater are dots.
        if (Time.time - timer2 >= 2)
        {
            if (bufferList.Contains(Buffer.cobweb))
            {
                HPControl(-(int)(maxHp * 0.05f),false,false);
            }
            if (bufferList.Contains(Buffer.cobwebEX))
            {
                HPControl(-(int)(maxHp*0.1f), false, false);
            }
            if (bufferList.Contains(Buffer.venomWater))
            {
                HPControl(-(int)(maxHp * 0.1f),false,true);
            }
            if (bufferList.Contains(Buffer.poisionwater))
            {
                HPControl(-10, false, true);
            }


            
            timer2 = Time.time;
        }

        // OnBuffAdded resets timer3 when knight_invicible arrives, so the invincibility lasts
        // about 3 seconds from that moment.
        if (Time.time - timer3 >= 3)
        {
            if (bufferList.Contains(Buffer.knight_invicible))
            {
                Debug.Log("骑士buff移除");
                RemoveBuffer(Buffer.knight_invicible);
            }
            
            timer3 = Time.time;
        }


        // Walks backwards so removing an entry doesn't shift the ones still to be visited. An
        // entry added at 10.0 with duration 5 is removed on the first update after 15.0.
        for (int i = buffStructs.Count - 1; i >= 0; i--)
        {
            BuffStruct buffStruct = buffStructs[i];

            if (Time.time - buffStruct.startTime > buffStruct.duration)
            {
                RemoveBuffer(buffStruct.buff);
                buffStructs.Remove(buffStruct);
            }
        }
    }


    /// <summary>
    /// 血条图片状态
    /// </summary>
    void BufferStateUI()
    {
        // Icons are left alone once hp is 0. Each slot under buffer/ lights when any of its
        // buffers is present, so one buffer can light several slots: cobweb turns on both 0 and 3.
        if (hp <= 0)
        {
            return;
        }

        #region *负面状态

        //0蜘蛛毒----开
        if (bufferList.Contains(Buffer.cobweb)|| bufferList.Contains(Buffer.cobwebEX) || bufferList.Contains(Buffer.iceslow)|| bufferList.Contains(Buffer.venomWater)||
            bufferList.Contains(Buffer.water)  || bufferList.Contains(Buffer.dirtywater))
        {
            vertexUI.Find("buffer/0").gameObject.SetActive(true);
        }
        else
        {
            vertexUI.Find("buffer/0").gameObject.SetActive(false);
        }

        //1眩晕--开
        if (bufferList.Contains(Buffer.vertigo)|| bufferList.Contains(Buffer.frozen))
        {
            vertexUI.Find("buffer/1").gameObject.SetActive(true);
        }
        else
        {
            vertexUI.Find("buffer/1").gameObject.SetActive(false);

        }

        if (bufferList.Contains(Buffer.smoke_down) || bufferList.Contains(Buffer.hitrate_down))
        {
            vertexUI.Find("buffer/2").gameObject.SetActive(true);
        }
        else
        {
            vertexUI.Find("buffer/2").gameObject.SetActive(false);
        }

        //3毒---开
        if (bufferList.Contains(Buffer.cobweb) || bufferList.Contains(Buffer.cobwebEX) || bufferList.Contains(Buffer.snake) || bufferList.Contains(Buffer.venomWater) || bufferList.Contains(Buffer.poisionwater))
        {
            vertexUI.Find("buffer/3").gameObject.SetActive(true);
        }
        else
        {
            vertexUI.Find("buffer/3").gameObject.SetActive(false);

        }

        #endregion
    }

    /// <summary>
    /// 添加buffer
    /// </summary>
    /// <param name="_buff"></param>
    public void AddBuffComeRoleAI(Buffer _buff,float duration = 0f)
    {
        // Duplicates are ignored here. A duration of 0 adds the buffer with no expiry.
        if (bufferList.Contains(_buff))
        {
            return;
        }

        AddBuff(_buff, duration);
    }
    /// <summary>
    /// No duplicate check: the same buffer can be listed twice, OnBuffAdded runs again
    /// (demonAtkSpdDouble raises atkSpd twice), and the buffer stays present until RemoveBuffer has
    /// been called once per copy.
    /// </summary>
    public void AddBuffComeDeadmanAI(Buffer _buff)
    {
        AddBuff(_buff);
    }

    private void AddBuff(Buffer _buff)
    {
        bufferList.Add(_buff);

        OnBuffAdded(_buff);

        //显示
        BufferStateUI();
    }

    private void AddBuff(Buffer _buff,float duration)
    {
        // A nonzero duration records the start time so BufferUpdate can drop the buffer when it
        // runs out.
        if(duration != 0)
        {
            buffStructs.Add(new BuffStruct(_buff, Time.time, duration));
        }
        bufferList.Add(_buff);

        OnBuffAdded(_buff);

        //显示
        BufferStateUI();
    }

    /// <summary>
    /// 移除buffer
    /// </summary>
    /// <param name="_buff"></param>
    public void RemoveBuffer(Buffer buff)
    {
        // List.Remove drops one occurrence. When the buffer is absent, OnBuffRemoved is skipped
        // and only an error is logged, so an undo can't run without a matching add.
        bool isRemove = false;
        isRemove = bufferList.Contains(buff);
        if (isRemove)
        {
            bufferList.Remove(buff);
            OnBuffRemoved(buff);
        }
        else
        {
            Debug.LogError($"{name}不存在{buff}");
        }
        BufferStateUI();
      
    }

    /// <summary>
    /// 当buff生成的时候
    /// </summary>
    /// <param name="buff"></param>
    void OnBuffAdded(Buffer buff)
    {
        // Stat changes made here are undone by the matching case in OnBuffRemoved, so a case that
        // changes a value here needs a counterpart there.
        switch (buff)
        {
            case Buffer.iceslow:
            case Buffer.cobweb:
            case Buffer.smoke_down:
            case Buffer.hareUp:
                {
                    // The speed is refreshed only while the agent's speed is above 0, so an agent
                    // whose speed is 0 keeps it.
                    if (mAgent.speed > 0)
                    {
                        SetSpeed(speed);
                    }
                }
                break;
            case Buffer.hearteye_atk:
                {
                    atk += RoleDamageCalculation(46);
                }
                break;
            case Buffer.holy_mpreply:
                {
                    // The player's MpReply changes no matter which AI receives this buffer.
                    InteractionManager.Inst.follow.MpReply += RoleDamageCalculation(48);
                }
                break;
            case Buffer.knight_invicible:
                {
                    timer3 = Time.time;
                }
         
                break;
            case Buffer.dirtywater:
            case Buffer.poisionwater:
            case Buffer.water:
            {
                SetSpeed(speed);
                // Standing in water lowers the player model by 0.2. The saved playerOriPos
                // restores the original height when the buff is removed. Only the player saved it.
                if (roleState == roleEnum.role)
                    InteractionManager.Inst.follow.body.Find("player").localPosition = playerOriPos - new Vector3(0, 0.2f, 0);
            }
            break;
            case Buffer.fivestrike:
                fiveStrikeTime = 0;
                break;
            // Only a monster is stiffened: 2 seconds for vertigo, 3 for frozen, through
            // GetAtkRigidity and the subclass's OnGetAtk.
            case Buffer.vertigo:
                {
                    //眩晕僵直
                    if (roleState == roleEnum.deadman)
                    {
                        (this as DeadmanAI).GetAtkRigidity(2);
                    }
                }
                break;
            case Buffer.frozen:
                {
                    //冰冻僵直
                    if (roleState == roleEnum.deadman)
                    {
                        (this as DeadmanAI).GetAtkRigidity(3);
                    }
                }
                break;
            
            case Buffer.demonMpReplyDown:
                {
                    // Halved here and doubled on removal, so 10 goes to 5 and back to 10.
                    InteractionManager.Inst.follow.MpReply *= 0.5f;
                }
                break;
            //减少hp上限
            case Buffer.demonHpMaxDown:
                {
                    Debug.Log("??????????");
                    // Lowers maxHp by a fifth through state 3: 500 becomes 400.
                    HPControlNoShow(-0.2f, 3);
                }
                break;
            case Buffer.challengeAtkSpdUp:
            case Buffer.demonAtkSpdDouble:
                {
                    atkSpd += 1;
                }
                break;

            // These buffers change nothing on being added; code reads them with Contains, as speed
            // does for poet and HPControl for bigthunder.
            case Buffer.demonCDR:
            case Buffer.demonMoneyDouble:
            case Buffer.bigthunder:
            case Buffer.hero:
            case Buffer.blackwizard:
            case Buffer.poet:
            case Buffer.water_up:
            default:
                break;
        }
    }

    /// <summary>
    /// 当buff移除的时候
    /// </summary>
    /// <param name="buff"></param>
    void OnBuffRemoved(Buffer buff)
    {
        switch (buff)
        {
            case Buffer.iceslow:
            case Buffer.cobweb:
            case Buffer.smoke_down:
            case Buffer.hareUp:
                {
                    //buff移除的时候如果不小于0则会执行速度计算
                    if (mAgent.speed > 0)
                    {
                        SetSpeed(speed);
                    }
                    
                }
                break;
            case Buffer.hearteye_atk:
                {
                    atk -= RoleDamageCalculation(46);
                }
                break;

            case Buffer.holy_mpreply:
                {
                    InteractionManager.Inst.follow.MpReply -= RoleDamageCalculation(48);
                }
                break;

            case Buffer.dirtywater:
            case Buffer.poisionwater:
            case Buffer.water:
                {
                    SetSpeed(speed);
                    if (roleState == roleEnum.role)
                        InteractionManager.Inst.follow.body.Find("player").localPosition = playerOriPos;
                }
                break;
        
            case Buffer.vertigo:
            case Buffer.frozen:
                {
                    DeadmanAI deadman = this as DeadmanAI;
                    // As in OnBuffAdded, only monsters are stiffened by these buffs, so only they
                    // recover.
                    if (roleState == roleEnum.deadman)
                    {
                        mAgent.enabled = true;
                        deadman.NoActRecover();
                    }
                }
                break;
         
            case Buffer.demonMpReplyDown:
                {
                    InteractionManager.Inst.follow.MpReply *= 2;
                }
                break;
            //减少hp上限移除
            case Buffer.demonHpMaxDown:
                {
                    // A quarter of the reduced maximum undoes the earlier -20%: 400 goes back to
                    // 500, and with truncation 333 becomes 267 and then 333 again.
                    HPControlNoShow(0.25f, 3);
                }
                break;
            case Buffer.challengeAtkSpdUp:
            case Buffer.demonAtkSpdDouble:
                {
                    atkSpd -= 1;
                }
                break;

            case Buffer.demonCDR:
            case Buffer.demonMoneyDouble:
            case Buffer.bigthunder:
            case Buffer.hero:
            case Buffer.blackwizard:
            case Buffer.poet:
            case Buffer.water_up:
            case Buffer.knight_invicible:
            default:
                break;
        }
    }
    #endregion

    #region 战斗

    /// <summary>
    /// 普通攻击计算公式
    /// </summary>
    /// <param name="_skillId">技能ID</param>
    /// <returns></returns>
    public float RoleDamageCalculation(int _skillId,bool isNeedAtk = true)
    {
        // Values come from the followed player's skill dictionary and level whichever AI calls,
        // and the result is 0 when the player doesn't own the skill. The base is atkFx + upgradeFx
        // × (lv - 1). Passive skills (isInitiative 0) asking for attack scale it by atkMulti and a
        // 0.8 to 1.2 roll; isNeedAtk false or isInitiative 1 return the bare base. Example: atkFx
        // 20, upgradeFx 5, lv 3 gives 30; with ATK 100 that becomes 3000, rolled to 2400 to 3600.
        float num = 0;

        RoleSkill skill= RoleSkillReader.Lookup(_skillId);
        //技能库
        if (!InteractionManager.Inst.follow.PlayerSkillDict.ContainsKey(_skillId))
        {
            return 0;
        }

        //技能等级
        var lv = InteractionManager.Inst.follow.PlayerSkillDict[_skillId].skillLv;
        float atkMulti = 1;

        //数据计算，不需要被动技能确定的就
        switch (_skillId)
        {
            case 42:
                break;
            case 46:
                break;
            default:
                // Skills 42 and 46 skip the attack factor because ATK itself calls
                // RoleDamageCalculation(42) and (46); reading ATK for them would recurse without
                // end.
                atkMulti = InteractionManager.Inst.follow.ATK;
                break;
        }
      

        //人物攻击力*技能系数+升级系数*(等级-1)
        //受角色士气影响 愤怒技能不受此加成
        float atk = (skill.atkFx + skill.upgradeFx * (lv - 1))*atkMulti;

        if (skill.isInitiative == 0)
        {

            if (isNeedAtk)
                num = Fluctuate(atk);
            else
                num = skill.atkFx + skill.upgradeFx * (lv - 1);
        }
        else if (skill.isInitiative ==1)
        {
            num = skill.atkFx + skill.upgradeFx * (lv - 1);
        }


        return num;
    }

    /// <summary>
    /// 普通攻击波动
    /// </summary>
    protected float Fluctuate(float _atk)
    {
        // Random.Range on floats includes both ends, so 100 comes back between 80 and 120.
        return _atk * UnityEngine.Random.Range(0.8f, 1.2f);
    }

    /// <summary>
    /// 攻击力
    /// </summary>
    public float ATK
    {
        get
        {
            // The stored atk plus temporary bonuses that are recomputed on each read and never
            // written back into atk.
            int atk_add = 0;

            if (roleState == roleEnum.role)
            {
                if (bufferList.Contains(Buffer.angry))
                {
                    // angry scales with the followed player's missing health: HP 300 of 1000 gives
                    // 0.7, so a skill 42 value of 50 adds 35.
                    float percent = 1 - (InteractionManager.Inst.follow.HP / InteractionManager.Inst.follow.MaxHp);
                    atk_add += (int)(percent * RoleDamageCalculation(42));
                }
            }

            //laugh3老怪红眼,死神怪
            if (bufferList.Contains(Buffer.hearteye)&&hp==MaxHp)
            {
                // hearteye adds its bonus only while hp equals MaxHp exactly.
                atk_add += (int)RoleDamageCalculation(46);
            }

            return atk + atk_add;
        }
    }

    /// <summary>
    /// 被击僵直
    /// </summary>
    /// <param name="_timer">僵直时间</param>
    public void GetAtkRigidity(float _timer)
    {
        // The base OnGetAtk does nothing; stiffness behaviour comes from overrides.
        OnGetAtk(_timer);
    }

    protected virtual void OnGetAtk(float _timer) { }

    /// <summary>
    /// 看向目标
    /// </summary>
    public void LookTarget()
    {
        if (targetAI != null)
        {
            // LookAt aims the forward axis straight at the target's pivot, so a height difference
            // tilts this AI as well.
            transform.LookAt(targetAI.body);
        }
    }
    #endregion

    #region 移动运动
    /// <summary>
    /// 获取最大移动速度
    /// </summary>
    public float SpeedMax
    {
        get { return speedMax; }
    }

    public float speed
    {
        get
        {
            // Factors multiply: with speedMax 0.1, iceslow and water give 0.1 × 0.5 × 0.8 = 0.04.
            // poet is read from the followed player's buffers, so while the player has it, every
            // AI reading speed gets the 1.2 factor.
            float speed = speedMax;
            float fx = 1;
            if (bufferList.Contains(Buffer.iceslow))
            {
                fx *= 0.5f;
            }
            if (bufferList.Contains(Buffer.cobweb))
            {
                fx *= 0.3f;
            }
            if (bufferList.Contains(Buffer.cobwebEX))
            {
                fx *= 0.3f;
            }
            if (bufferList.Contains(Buffer.venomWater))
            {
                fx *= 0.5f;
            }
            if (bufferList.Contains(Buffer.hareUp))
            {
                fx *= 1.3f;
            }
            if (bufferList.Contains(Buffer.water))
            {
                fx *= 0.8f;
            }
            if (bufferList.Contains(Buffer.dirtywater))
            {
                fx *= 0.6f;
            }
            if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.poet))
            {
                fx *= 1.2f;
            }

            if (bufferList.Contains(Buffer.smoke_down))
            {
                fx *= 0.85f;
            }

            return speed * fx;
        }
    }

    /// <summary>
    /// 升级
    /// </summary>
    protected void Upgrade()
    {
        // Raises maxHp by 100 without touching hp, so the bar fraction drops until the AI is
        // healed.
        print("升级");
        maxHp += 100;
    }

    /// <summary>
    /// 想前移动
    /// </summary>
    public void Move()
    {
        // A call written Move() binds to this overload, since C# prefers the candidate with no
        // omitted optional parameters; the other is reached only with an argument.
        if (isDie)
        {
            return;
        }
        transform.Translate(transform.forward * speed * Time.deltaTime, Space.World);

    }

    /// <summary>
    /// 向前移动
    /// </summary>
    /// <param name="_fx">速度分量</param>
    public void Move(float _fx = 1)
    {
        // Moves along the facing in world space at speed per second, scaled by _fx.
        if (isDie)
        {
            return;
        }
        transform.Translate(transform.forward * speed * Time.deltaTime * _fx, Space.World);

    }

    /// <summary>
    /// 更新
    /// </summary>
    public void OnUpdate()
    {
        // The class has no Update of its own; bar placement, skill updates and buffer ticks happen
        // only through this call, in this order.
        BloodArticleFollowing();

        SkillUpdate();
        BufferUpdate();
    }

    /// <summary>
    /// 移动ai
    /// </summary>
    /// <param name="_targetVe3">目的坐标</param>
    public void AIMove(Vector3 _targetVe3)
    {
        // Ignored while the agent is off, for instance after Die, since NavMeshAgent rejects a
        // destination on a disabled agent.
        if (mAgent.enabled)
        {
            mAgent.destination = _targetVe3;
        }
    }

    /// <summary>
    /// 设置ai是否开启
    /// </summary>
    /// <param name="_isOpen"></param>
    protected void OpenOrCloseAI(bool _isOpen)
    {
        mAgent.enabled = _isOpen;
    }

    /// <summary>
    /// 设置速度
    /// </summary>
    public void SetSpeed(float _speed)
    {
        mAgent.speed = _speed;
    }

    /// <summary>
    /// 设置ai偏移
    /// </summary>
    public void SetAIVeer(float _fx)
    {
    }
    #endregion

    #region 状态

    /// <summary>
    /// 重生
    /// </summary>
    public void Revive()
    {
        // Order matters: OnRevive clears isDie and gives the player a new bar before BackFull
        // writes to that bar; then the AI rejoins PlayerObjsPool.
        mAgent.enabled = true;
        OnRevive();
        BackFull();
        InteractionManager.Inst.PlayerObjsPool.Add(this);
    }

    /// <summary>
    /// 虚拟重生
    /// </summary>
    protected virtual void OnRevive()
    {
       if(roleState == roleEnum.role)
            vertexUI = UIGameProp.Inst.GetVertex();
        isDie = false;

    }

    /// <summary>
    /// 怪满血
    /// </summary>
    protected void ReviveAll()
    {
        // Refills hp and its bar only; isDie and mp are left as they are.
        hp = maxHp;
        vertexUI.Find("hp").GetComponent<Image>().fillAmount = 1;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Die()
    {
        // Tear-down order: the collider handler goes, isDie is set, InteractionManager handles the
        // death, active effect children other than "fixation" go back to the pool, the agent is
        // turned off, and the override runs last.
        col.DestroyMe();
        isDie = true;
        InteractionManager.Inst.DiePrefab(this);

        //特效销毁
        foreach (Transform item in effect)
        {
            //定位到的技能是固定的，排除
            if (item.gameObject.activeInHierarchy && item.name != "fixation")
            {
                ObjectPool.GetInstance().RecycleObj(item.gameObject);
            }
        }

        mAgent.enabled = false;

        OnDie();

    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected virtual void OnDie()
    {

    }



    #endregion

    #region 场景

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        // Like Die but lighter: no DiePrefab call, no effect recycling, and the agent is left as
        // it is; OnExitGame runs last.
        col.DestroyMe();
        isDie = true;


        OnExitGame();
    }

    /// <summary>
    /// 虚拟退出游戏
    /// </summary>
    protected virtual void OnExitGame()
    {

    }
    #endregion
}
