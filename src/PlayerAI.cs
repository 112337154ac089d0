/*
 * Drives the player's own character on top of AIBase. It builds the character's stats when it is
 * born: role table base values first, then talent and god-statue bonuses. It also tracks
 * experience and levels, keeps the equipped skill dictionary keyed by skill id beside the
 * inherited skillList, and each frame regenerates mana, ends revive invincibility, aims the enemy
 * direction hint and runs two timers. Every change to strength, wit or agility goes through
 * AfterAttrUp, which derives max HP, max MP, regen, damage reduction, cooldown and dodge from it.
 * Skill aiming is a three-call sequence, SkillHintOpen, then SkillHintMove per input, then
 * SkillHintEnd, which share skillFun, maxRange and the hint objects.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
/// <summary>
/// describe：任务角色AI
/// </summary>
public class PlayerAI : AIBase
{
    public List<AIBase> targetAIs;
    private Role myRole;
    public bool isSpotting = false;                               //是否处于观中
    public bool isGen = false;                                    //是否满足生根需求

    #region 属性相关
    float exp = 0;                                                //当前经验值
    public float Exp { get => exp; }
    int level = 1;                                                //当前等级
    public int Level { get => level; }

    /// <summary>
    /// 经验增加
    /// </summary>
    /// <param name="_value">经验值</param>
    /// <returns>当前总经验</returns>
    public float ExpAdd(float _value)
    {
        // With the talent buff, the gain is multiplied by atkFx + level * upgradeFx + 1 of role
        // skill 41; for example atkFx 0.1, level 2 and upgradeFx 0.05 give 1.2, so 10 experience
        // becomes 12.
        if (bufferList.Contains(Buffer.talent))
        {                                  //悟性：经验加成
            RoleSkill _talent = RoleSkillReader.Lookup(41);
            _value *= _talent.atkFx + _talent.level * _talent.upgradeFx + 1;
        }

        exp = exp + _value;

        // Starting the counter at 0 makes ExpCount return only the levels gained by this call,
        // while it moves the spent experience out of exp.
        int _levelUp = ExpCount(0);
        // Several level-ups in one call give one effect and one popup, and the popup's event
        // carries the count; a dead character levels up silently.
        if (_levelUp > 0 && hp > 0)                                      //判断是否等级提升，弹出最后升级奖励
        {
            GameProp.Inst.isUpdate = false;
            UIGameProp.Inst.isCouldPlay = true;
            // Timeline: the level-up effect and sound play 0.8 s after the gain, and the upgrade
            // window follows 1.5 s later, 2.3 s in all.
            Sequence _seq = DOTween.Sequence();
            _seq.AppendInterval(0.8f);
            _seq.AppendCallback(() =>                                //升级特效音效表现
            {
                MainGameProp.Inst.CreateAudioDelay(0.3f, "4", 1);
                MainGameProp.Inst.CreatEffect("dengjitisheng", body.position, 2f);
            });
            _seq.AppendInterval(1.5f);
            _seq.AppendCallback(() =>                                //升级界面弹出
            {
                // The upgrade window and its event are skipped while GameProp.Inst.isMain is set.
                if (!GameProp.Inst.isMain)
                {
                    UIManager.Show<UIGameUpgrade>();
                    NotifierDispense.Notify(UIGameProp.UpgradeEvent.Name, new UIGameProp.UpgradeEvent(_levelUp));
                }
            });
        }

        return exp;
    }

    /// <summary>
    /// 经验等级计算
    /// </summary>
    /// <param name="_tempLevel">等级变化值</param>
    /// <returns>返回等级变化值</returns>
    int ExpCount(int _tempLevel)
    {
        // The last row of the level table is the top level: experience keeps growing there
        // without raising it, and the levels already gained are still returned.
        if (level >= LevelReader.dataCount)                         //要判断结尾升级值，出现加等级报错。
        {
            return _tempLevel;
        }
        // The row for the current level holds the experience needed to leave it, and that amount
        // is subtracted when the level rises.
        Level _myLevel = LevelReader.Lookup(level);
        // The comparison is strict, so experience exactly equal to the threshold does not level.
        // Example: level 1 needs 100 and level 2 needs 120; with exp 250 the call goes to level 2
        // with 150 left, recurses to level 3 with 30 left, and returns 2.
        if (_myLevel.exp < exp)
        {
            exp -= _myLevel.exp;
            level++;
            _tempLevel++;
            _tempLevel = ExpCount(_tempLevel);
        }

        return _tempLevel;
    }

    int power = 0;                                              //力量
    public int Power { get => power; }

    int wit = 0;                                                //智力   
    public int Wit { get => wit; }

    int agility = 0;                                            //敏捷
    public int Agility { get => agility; }

    float cdAgi = 0f;                                           //敏捷增加技能CD减少值
    float cdLune = 0f;                                          //月全神石增加技能CD减少值
    float cdTalent = 0f;                                        //角色天赋增加技能CD减少值
    public float CD
    {                                                           //CD缩减.
        // Cooldown multiplier as a product of (1 - each reduction): demonCDR multiplies it by 0.8
        // and demonCdDouble by 2. Example: cdAgi 0.1 and cdLune 0.2 with no buffs give 0.9 * 0.8 =
        // 0.72.
        get => ((1 - cdAgi) * (1 - cdLune) * (1 - cdTalent) * (1 - (bufferList.Contains(Buffer.demonCDR) ? 0.2f : 0)) * (1 - (bufferList.Contains(Buffer.demonCdDouble) ? -1 : 0)));
    }

    float rdAgi = 0f;                                            //敏捷增加伤害减免值
    float rdLune = 0f;                                           //月战神石增加伤害减免值
    float rdTalent = 0f;                                         //角色天赋增加伤害减免值
    public float DamageReduce
    {                                                            //伤害减免
        // Same product form as CD; rdAgi 0.05 and rdLune 0.1 give 0.95 * 0.9 = 0.855.
        get => ((1 - rdAgi) * (1 - rdLune) * (1 - rdTalent));
    }

    #endregion 属性相关

    #region AI相关
    /// <summary>
    /// Update compares this against a 3-second window to end the revive invincibility.
    /// </summary>
    private float invincibleTime;                                //复活无敌开始时间
    private bool isRevive;                                       //是否刚复活
    /// <summary>
    /// Lets RenewMP run at most once per second.
    /// </summary>
    private float renewMPTime;                                   //上次回蓝时间
    public bool isRandom;
    public bool isSomeOneDrop;
    public List<int> noCdSkill;

    /// <summary>
    /// 角色AI复活后处理
    /// </summary>
    protected override void OnRevive()
    {
        base.OnRevive();
        // The buff is added without a duration; Update removes it once 3 s have passed and
        // isRevive is still set.
        AddBuffComeRoleAI(Buffer.invincible, 0f);                 //添加复活无敌buff
        invincibleTime = Time.time;
        isRevive = true;
        anim.SetInteger("state", (int)PlayerAnimNumber.Idle);                             //动作切换为idle状态
    }

    /// <summary>
    /// 通关状态
    /// </summary>
    public void OnPass()
    {
        //清空残留水液
        waters.Clear();
        // Each water buff is removed only when present, and the waters collection is emptied
        // first.
        if (bufferList.Contains(Buffer.poisionwater))
        {
            RemoveBuffer(Buffer.poisionwater);
        }
        if (bufferList.Contains(Buffer.water))
        {
            RemoveBuffer(Buffer.water);
        }
        if (bufferList.Contains(Buffer.dirtywater))
        {
            RemoveBuffer(Buffer.dirtywater);
        }

    }
    #endregion AI相关

    #region 技能相关
    /// <summary>
    /// Maps each spawned object to the id of the skill that made it; OnBorn replaces the dictionary
    /// with an empty one.
    /// </summary>
    public Dictionary<GameObject, int> bullets;                //上一技能创建的transform,和技能id

    /// <summary>
    /// 根据id获得creatPos在bullets中所对应的对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public List<GameObject> GetBullets(int id)
    {
        // Returns every object recorded for the id, or an empty list when there are none.
        List<GameObject> _temp = new List<GameObject>();
        foreach (KeyValuePair<GameObject, int> item in bullets)
        {
            if (item.Value == id)
            {
                _temp.Add(item.Key);
            }
        }
        return _temp;
    }
    #endregion

    #region 技能字典

    private Dictionary<int, PlayerSkill> playerSkillDict = null;        //玩家技能字典<skillID,PlayerSkill
    public Dictionary<int, PlayerSkill> PlayerSkillDict
    {
        get
        {
            // The getter creates an empty dictionary on first access and logs an error. The
            // methods below read the field directly, so they depend on OnBorn having created it.
            if (playerSkillDict == null)
            {
                playerSkillDict = new Dictionary<int, PlayerSkill>();
                Debug.LogError("创建人物字典!!!");
            }

            return playerSkillDict;
        }
    }
    /// <summary>
    /// 泛型获取玩家上阵技能字典中的相关数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="id">skillID</param>
    /// <param name="type">获取数据类别</param>
    /// <returns></returns>
    public T GetDict<T>(int id, PlayerDictType type)
    {
        // T must match the type of the chosen field, because the final cast throws
        // InvalidCastException otherwise. A type missing from the switch leaves this plain object,
        // which casts only to object.
        System.Object _temp = new System.Object();

        // An unknown id logs an error and returns default(T), such as 0 or null.
        if (!playerSkillDict.ContainsKey(id))
        {
            Debug.LogError("人物字典不存在该id:" + id);
            return default(T);
        }

        switch (type)
        {
            case PlayerDictType.skillLv:
                _temp = playerSkillDict[id].skillLv;
                break;
            case PlayerDictType.roleSkill:
                _temp = playerSkillDict[id].roleSkill;
                break;
            case PlayerDictType.skillBase:
                _temp = playerSkillDict[id].skillbase;
                break;
            case PlayerDictType.skillPos:
                _temp = playerSkillDict[id].skillPos;
                break;
            case PlayerDictType.indexList:
                _temp = playerSkillDict[id].indexInList;
                break;
        }

        return (T)_temp;
    }

    /// <summary>
    /// 根据skillPos获得相对应的skillID
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public int GetId(int pos)
    {
        // Returns -1 for an empty dictionary or when no entry has that position.
        if (playerSkillDict.Count == 0)
        {
            return -1;
        }
        int _id = -1;
        // Keys are copied so they can be indexed; the first match in dictionary order wins because
        // of the break.
        List<int> _skillID = new List<int>(playerSkillDict.Keys);

        for (int i = 0; i < playerSkillDict.Count; i++)
        {
            if (playerSkillDict[_skillID[i]].skillPos == pos)
            {
                _id = _skillID[i];
                break;
            }
        }

        return _id;
    }

    /// <summary>
    /// 根据skillPos获得相对应的indexInList
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public int GetIndexWithPos(int pos)
    {
        // Position 0 returns index 0 without consulting the dictionary.
        if (pos == 0)
        {
            return 0;
        }

        int _index = -1;
        List<int> _skillID = new List<int>(playerSkillDict.Keys);

        // There is no break, so if several entries share the position the last one wins; -1 means
        // none matched.
        for (int i = 0; i < _skillID.Count; i++)
        {
            if (playerSkillDict[_skillID[i]].skillPos == pos)
            {
                _index = playerSkillDict[_skillID[i]].indexInList;
            }
        }

        return _index;
    }

    /// <summary>
    /// 根据indexInList获得相对应的skillPos
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public int GetPosWithIndexInList(int idx)
    {
        // Mirror of GetIndexWithPos: index 0 returns position 0 directly, the last match wins, and
        // -1 means no match.
        if (idx == 0)
        {
            return 0;
        }

        int _pos = -1;
        List<int> _skillID = new List<int>(playerSkillDict.Keys);
        for (int i = 0; i < _skillID.Count; i++)
        {
            if (playerSkillDict[_skillID[i]].indexInList == idx)
            {
                _pos = playerSkillDict[_skillID[i]].skillPos;
            }
        }

        return _pos;
    }

    /// <summary>
    /// Mana added on each RenewMP tick; talents, statues and wit (0.1 per point) raise it.
    /// </summary>
    float mpReply = 1f;                                             //蓝回复
    public float MpReply
    {
        get => mpReply;
        set => mpReply = value;
    }

    #endregion

    #region 角色加成
    /// <summary>
    /// 选择角色时初始化角色相关属性，实际角色属性由主界面衍生出来
    /// </summary>
    protected override void OnBorn()
    {
        // Both OnDie and OnExitGame return this vertex UI.
        vertexUI = UIGameProp.Inst.GetVertex();
        // An existing dictionary is kept, so entries survive a repeated OnBorn, while bullets
        // below is always replaced.
        if (playerSkillDict == null)
        {
            playerSkillDict = new Dictionary<int, PlayerSkill>();
        }

        bullets = new Dictionary<GameObject, int>();                  //初始化字典

        // The skill list is set first, as LoadRole adds the role's passive to it. LoadRole sets
        // the base values before talents and statues add onto them, so this order matters.
        OnSetSkill();
        // LoadRole overwrites maxHp, atk and the other base stats, so it must run before
        // LoadTalentOnBorn and LoadGodStatue, which only add onto them.
        LoadRole();                                                   //加载角色初始基础属性

        //改动了shader所以要从effect.player里修改
        anim = transform.Find("player").GetComponent<Animator>();
        MainGameProp.Inst.cameras.StartGame();
        LoadTalentOnBorn();                                           //加载角色天赋属性加成
        LoadGodStatue();                                              //加载神像属性加成
        // Creates the hint object that UpdateShow and IsRedHint dereference every frame.
        StartShowHint();                                              //敌人朝向提示脚本
    }

    /// <summary>
    /// 初始化玩家上阵技能
    /// </summary>
    protected override void OnSetSkill()
    {
        // Entry 0 of GameProp.Inst.skillIDList becomes the roleBasics skill and every other entry
        // a role skill. Only skillList is filled here; playerSkillDict is not.
        List<int> _skill = GameProp.Inst.skillIDList;

        skillList = new List<SkillBase>();                            //初始化技能列表
        for (int i = 0; i < _skill.Count; i++)
        {
            skillEnum _skillEnum = skillEnum.role;
            if (i == 0)
            {
                _skillEnum = skillEnum.roleBasics;
            }
            skillList.Add(GameProp.Inst.AgainSkill(this, _skillEnum, _skill[i]));
        }
    }

    //加载角色基础属性
    private void LoadRole()
    {
        // roleID comes from the base class and selects the role table row.
        myRole = RoleReader.Lookup(roleID);

        //加载角色的基础属性
        maxHp = (int)myRole.hp;
        maxMp = (int)myRole.mp;
        power = (int)myRole.strength;
        wit = (int)myRole.wit;
        agility = (int)myRole.agility;
        atk = (int)myRole.atk;
        // goldDrop, cdr and DR start from zero so the talent and statue bonuses add onto a clean
        // base.
        goldDrop = 0;
        cdr = 0f;
        DR = 0f;
        speedMax = myRole.moveSpeed;
        atkSpd = myRole.atkSpeed;

        // These checks only log, and execution continues into the switch.
        if (InteractionManager.Inst.follow == null)
        {
            Debug.LogError("尚未创建player");
        }
        if (playerSkillDict == null)
        {
            Debug.LogError("wqnmd");
        }

        //各角色天赋被动
        switch (roleID)
        {
            case 1://英雄
                InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.hero, 0f);
                InteractionManager.Inst.follow.AddSkill(40, -1, true);                 //技能学习
                break;
            case 2://骑士
                InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.knight, 0f);
                InteractionManager.Inst.follow.AddSkill(40, -1, true);                 //技能学习
                break;
            case 3://墨客
                InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.poet, 0f);
                break;
            case 4://黑巫女
                InteractionManager.Inst.follow.AddBuffComeRoleAI(Buffer.blackwizard, 0f);
                break;

        }
    }

    /// <summary>
    /// 加载角色天赋属性加成
    /// </summary>
    void LoadTalentOnBorn()
    {
        // Entry i holds the points in TalentEnum i, and that talent's table row is i + 1; zero
        // entries are skipped.
        List<int> _myTalentList = ReadAndWriteFiles.Inst.DowerList;

        for (int i = 0; i < _myTalentList.Count; i++)
        {
            if (_myTalentList[i] != 0)
            {
                int id = i + 1;
                switch ((TalentEnum)i)
                {
                    case TalentEnum.skill:                         //技能点 不加载
                        break;

                    case TalentEnum.str:
                        // The int cast truncates: 3 points at Value 0.5 give 1. Through
                        // AfterAttrUp, each strength point then adds 5 max HP.
                        int strAdd = (int)(_myTalentList[i] * RoleTalentReader.Lookup(id).Value);
                        power += strAdd;
                        AfterAttrUp(1, strAdd);
                        break;

                    case TalentEnum.wit:
                        int witAdd = (int)(_myTalentList[i] * RoleTalentReader.Lookup(id).Value);
                        wit += witAdd;
                        AfterAttrUp(2, witAdd);
                        break;

                    case TalentEnum.agi:
                        int AgiAdd = (int)(_myTalentList[i] * RoleTalentReader.Lookup(id).Value);
                        agility += AgiAdd;
                        AfterAttrUp(3, AgiAdd);
                        break;

                    case TalentEnum.hpMax:
                        maxHp += (int)(_myTalentList[i] * RoleTalentReader.Lookup(id).Value);
                        break;

                    case TalentEnum.mpMax:
                        maxMp += (int)(_myTalentList[i] * RoleTalentReader.Lookup(id).Value);
                        break;

                    case TalentEnum.atk:
                        // atk, atkSpd and the reduction fields are floats, so these cases keep
                        // fractions.
                        atk += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;

                    case TalentEnum.atkSpd:
                        atkSpd += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;

                    case TalentEnum.def:
                        rdTalent += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;

                    case TalentEnum.mpRecover:
                        mpReply += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;

                    case TalentEnum.cdr:
                        cdTalent += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;

                    case TalentEnum.gold:
                        goldDrop += _myTalentList[i] * RoleTalentReader.Lookup(id).Value;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 加载神像属性加成
    /// </summary>
    void LoadGodStatue()
    {
        // Entry i is a statue's level. destroyGod reads table id level, uninhibitedGod reads 50 +
        // level, and patronGod reads 100 + level; for example patron level 3 reads row 103. Other
        // enum values are ignored.
        List<int> _myGodLeveList = ReadAndWriteFiles.Inst.GodLevel;

        for (int i = 0; i < _myGodLeveList.Count; i++)
        {
            switch ((GodStatueEnum)i)
            {
                case GodStatueEnum.destroyGod:
                    atk += (int)GodStatueReader.Lookup(_myGodLeveList[i]).Atk;
                    maxHp += (int)GodStatueReader.Lookup(_myGodLeveList[i]).Hp;
                    break;

                case GodStatueEnum.uninhibitedGod:
                    maxMp += (int)GodStatueReader.Lookup(50 + _myGodLeveList[i]).Mp;
                    mpReply += GodStatueReader.Lookup(50 + _myGodLeveList[i]).MpRecover;
                    break;

                case GodStatueEnum.patronGod:
                    // cdLune and rdLune feed the CD and DamageReduce products.
                    cdLune += GodStatueReader.Lookup(100 + _myGodLeveList[i]).CdReduce;
                    rdLune += GodStatueReader.Lookup(100 + _myGodLeveList[i]).DamageReduce;
                    break;
            }
        }
    }

    /// <summary>
    /// 升级调用，控制升级后属性变化
    /// </summary>
    public void Upgrade(List<int> _add)     //力量，智力，敏捷
    {
        // _add needs at least three entries in the order power, wit, agility; fewer throws
        // ArgumentOutOfRangeException.
        int _power = _add[0];
        int _wit = _add[1];
        int _agility = _add[2];

        power += _power;
        wit += _wit;
        agility += _agility;

        AfterAttrUp(1, _power);
        AfterAttrUp(2, _wit);
        AfterAttrUp(3, _agility);

        // Mana is refilled after the stat gains, so the refill includes the new max MP from wit.
        BackFullMP();
        UIGameProp.Inst.UpdateMessage(1);                //主界面更新角色身上各项属性
    }

    /// <summary>
    /// 属性增加后影响加成
    /// </summary>
    /// <param name="attr">被加成的属性类型</param>
    /// <value>属性增加量</value>
    void AfterAttrUp(int attr, int value)
    {
        switch (attr)
        {
            case 1://力量增加
                // Strength keeps the HP ratio and heals 10% of the new max. Example: HP 50 of 100
                // and value 2 give maxHp 110 and a delta of (int)(55 - 50) + (int)11 = 16.
                float _hpProportion = HP * 1f / maxHp;
                maxHp += 5 * value;
                HPControlNoShow((int)(_hpProportion * maxHp - HP) + (int)(0.1f * maxHp));

                // Roles 1 and 2 gain 0.5 attack per strength point; every role gains 0.01 damage
                // reduction per point.
                if (roleID == 1 || roleID == 2)
                {
                    atk += value * 0.5f;
                }
                rdAgi += 0.01f * value;
                break;
            case 2://智力增加
                // Each wit point adds 3 max MP and 0.1 regen; role 4 also gains 0.5 attack.
                maxMp += 3 * value;
                mpReply += 0.1f * value;
                if (roleID == 4)
                {
                    atk += value * 0.5f;
                }
                break;
            case 3://敏捷增加
                // Each agility point adds 0.01 to the cooldown reduction and to dodge; role 3 also
                // gains 0.5 attack.
                cdAgi += 0.01f * value;
                dodge += 0.01f * value;
                if (roleID == 3)
                {
                    atk += value * 0.5f;
                }
                break;
        }
    }

    /// <summary>
    /// 加攻加成（系统）
    /// </summary>
    /// <param name="_num">具体加成值，如果是百分比，0.45f，加45%，乘以100</param>
    /// <param name="_state">1是数值加成，2是比例加成</param>
    public void AddAtk(float _num, int _state)
    {
        // State 1 adds a flat amount and state 2 a fraction: atk 100 with 0.45 becomes 145. Any
        // other state does nothing.
        if (_state == 1)
        {
            atk += _num;
        }
        else if (_state == 2)
        {
            atk += atk * _num;
        }
    }

    /// <summary>
    /// 加智力（系统）
    /// </summary>
    /// <param name="_wit">具体加成值，如果是百分比，0.45f，加45%，乘以100</param>
    public void AddWit(int _wit)
    {
        // InspectNum limits the change so wit ends at 1 or more: wit 5 with -10 is cut to -4,
        // leaving 1. AfterAttrUp then gets the change actually applied.
        _wit = InspectNum(wit, _wit);
        wit += _wit;
        if (wit < 1)
        {
            _wit = 1 - (wit - _wit);
            wit = 1;
        }
        AfterAttrUp(2, _wit);
        UIGameProp.Inst.UpdateMessage();
    }

    /// <summary>
    /// 加力量（系统）
    /// </summary>
    /// <param name="_power">具体加成值，如果是百分比，0.45f，加45%，乘以100</param>
    public void AddPower(int _power)
    {
        // Same clamping as AddWit: the change is cut so power ends at least 1, and AfterAttrUp
        // gets the applied amount, which also scales max HP.
        _power = InspectNum(power, _power);
        power += _power;
        if (power < 1)
        {
            _power = 1 - (power - _power);
            power = 1;
        }
        AfterAttrUp(1, _power);
        UIGameProp.Inst.UpdateMessage();
    }

    /// <summary>
    /// 加敏捷（系统）
    /// </summary>
    /// <param name="_agility">具体加成值，如果是百分比，0.45f，加45%，乘以100</param>
    public void AddAgility(int _agility)
    {
        _agility = InspectNum(agility, _agility);
        agility += _agility;
        if (agility < 1)
        {
            agility = 1 - (agility - _agility);
            agility = 1;
        }
        AfterAttrUp(3, _agility);
        UIGameProp.Inst.UpdateMessage(1);
    }

    //检查传入属性实际上能否被加成(ps:属性最小值为0)
    private int InspectNum(int _startNum, int _num)
    {
        // Returns the amount that lands the sum exactly on 1 when it would fall below 1: a start
        // of 3 with -5 returns -2. Otherwise the amount is unchanged.
        if (_startNum + _num < 1)
        {
            return 1 - _startNum;
        }
        else
        {
            return _num;
        }
    }

    /// <summary>
    /// 升级技能，等级提升
    /// </summary>
    /// <param name="_skillID"> 技能使用skillID作标识</param>
    public void UpgradeSkill(int id)
    {
        //获得技能
        PlayerSkill _tempSkill = playerSkillDict[id];
        // A missing id throws KeyNotFoundException.
        _tempSkill.skillLv++;

        //策划需求：若为装备技能，则在世界右上角提示获得技能
        if (_tempSkill.skillPos == -1)
        {
            NotifierDispense.Notify(UIGameProp.SkillIdMessageEvent.Name, new UIGameProp.SkillIdMessageEvent(ClickTips.passiveSkill, id));
        }

        // Writing the value back makes the level change hold whether PlayerSkill is a class or a
        // struct.
        playerSkillDict[id] = _tempSkill;                     //字典集合可以许赋值
    }

    /// <summary>
    /// Holds the two buffs of the current contract so the next call can remove them.
    /// </summary>
    public Buffer[] demonContract = new Buffer[2];            //当前契约buffer

    /// <summary>
    /// 更新契约一的内容，后来策划觉得加在此废案但仅改动此，2.21追加PD
    /// </summary>
    /// <param name="firstBuff">buffer改后类型</param>
    /// <param name="secondBuff">buffer所替代</param>
    public void UpgradeDemonSkill2(string firstBuff, string secondBuff)
    {
        // The old contract buffs are removed before the new ones are added.
        RemoveBuffer(demonContract[0]);
        RemoveBuffer(demonContract[1]);

        int firstEventId = 0;
        int secondEventId = 0;
        // Scans SpecialEvent rows 1 to dataCount for getaward values equal to each buff name and
        // stops once both are found; a name with no match leaves its id at 0.
        for (int k = 1; k <= SpecialEventReader.dataCount; k++)        //根据创立召唤返回字符串，便和buff创造时时统一，所以只能在这一套
        {
            SpecialEvent EventInfo = SpecialEventReader.Lookup(k);
            Debug.Log(EventInfo + ":" + k);
            if(EventInfo.getaward == firstBuff)
            {
                firstEventId = EventInfo.ID;
            }
            if(EventInfo.getaward == secondBuff)
            {
                secondEventId = EventInfo.ID;
            }
            if(firstEventId!=0 && secondEventId!= 0)
            {
                break;
            }
        }
        // Enum.Parse throws ArgumentException when a name is not a Buffer member.
        demonContract[0] = (Buffer)System.Enum.Parse(typeof(Buffer), firstBuff);
        demonContract[1] = (Buffer)System.Enum.Parse(typeof(Buffer), secondBuff);
        AddBuffComeRoleAI(demonContract[0], 0f);
        AddBuffComeRoleAI(demonContract[1], 0f);
        Debug.Log(demonContract[0]+":"+ demonContract[1]);
        // The notice carries the two event ids found above.
        NotifierDispense.Notify(UIGameProp.SkillIdMessageEvent.Name, new UIGameProp.SkillIdMessageEvent(ClickTips.contract, 63, firstEventId, secondEventId));
    }

    /// <summary>
    /// 角色获取技能(预览技能，直接附带)
    /// </summary>
    public void AddSkill(int id, int pos, bool isOriginSkill = false)
    {
        //技能创建
        SkillBase _skillBack = GameProp.Inst.AgainSkill(this, skillEnum.role, id);

        //技能学习,数据集
        PlayerSkill _mySkill = new PlayerSkill(RoleSkillReader.Lookup(id), 1, pos, _skillBack, skillList.Count);

        //判断pos是否重复，找到重复的PlayerSkill的SkillBase移除,---


        if (pos != -1)
        {
            int _index = -1;
            foreach (int item in playerSkillDict.Keys)
            {
                if (playerSkillDict[item].skillPos == pos)
                {
                    Debug.Log("技能位置重复");
                    _index = item;
                }
            }
            //将重复主动技能的skillBase和PlayerSkill
            //移除
            if (_index != -1)
            {
                // The replaced skill leaves both skillList and the dictionary, and the new index
                // is recomputed after the removal.
                skillList.Remove(playerSkillDict[_index].skillbase);
                playerSkillDict.Remove(_index);
                _mySkill.indexInList = skillList.Count;
            }
        }
        //更新其他的indexphList,player唯一
        for (int i = 0; i < skillList.Count; i++)
        {
            foreach (KeyValuePair<int, PlayerSkill> item in playerSkillDict)
            {
                if (item.Value.roleSkill.ID == skillList[i].skillID)
                {
                    PlayerSkill _temp = item.Value;
                    _temp.indexInList = i;
                    playerSkillDict[item.Key] = _temp;
                    break;
                }
            }
        }

        // Dictionary.Add throws ArgumentException if the id is already learned.
        playerSkillDict.Add(id, _mySkill);
        skillList.Add(_skillBack);


        // Only slotless, non-origin skills announce themselves, so role passives learned in
        // LoadRole stay silent.
        if (pos == -1 && !isOriginSkill)
        {
            NotifierDispense.Notify(UIGameProp.SkillIdMessageEvent.Name, new UIGameProp.SkillIdMessageEvent(ClickTips.passiveSkill, id));
        }
    }
    #endregion 角色加成
    #region 角色准备
    private GameObject cycle;                                      //佛光范围显示物体
    private bool isCycle;
    float cycleTime = -1;
    /// <summary>
    /// 佛光开启，显示攻击范围
    /// </summary>
    /// <param name="range"></param>
    public void ShowCycle(float range)
    {
        if (cycle == null)
        {
            // The pooled object is fetched once and kept; later calls only reactivate it.
            cycle = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "Cycle");
        }
        else cycle.SetActive(true);
        cycle.transform.SetParent(InteractionManager.Inst.follow.Effect, false);
        cycle.transform.localPosition = new Vector3(0, 0.2f, 0);
        // The prefab is scaled by range / 5, so a range of 10 gives a scale of 2.
        cycle.transform.localScale = Vector3.one * (range / 5);
        cycleTime = Time.time;
    }

    /// <summary>
    /// 佛光持续时间结束后关闭显示
    /// </summary>
    void CycleTimer()
    {
        if (cycle == null)
            return;
        // The ring is recycled 2 s after the last ShowCycle; cycleTime -1 means no timeout is
        // pending.
        if (Time.time - cycleTime >= 2 && cycle.activeSelf && cycleTime != -1)
        {
            ObjectPool.GetInstance().RecycleObj(cycle, false);
            cycleTime = -1;
        }
    }
    private void RigidityTimer()
    {
        // Watchdog with rigidityTime 0 as idle: when isRigidity is set, timing starts on the next
        // frame.
        if (rigidityTime <= 0)
        {
            if (isRigidity)
            {
                rigidityTime = Time.time;
            }
            return;
        }

        // If rigidity ended on its own, the timer resets.
        if (!isRigidity)
        {
            rigidityTime = 0;
            return;
        }

        // Rigidity that lasts more than 2 s is cleared and logged.
        if (Time.time - rigidityTime > 2f)
        {
            Debug.LogError("强制解除僵直");
            rigidityTime = 0;
            isRigidity = false;
        }
    }
    #endregion 角色准备
    #region 前端表现
    float rigidityTime;
    private int skillNum;
    #endregion 前端表现
    #region 朝向提示相关
    private GameObject showHintObj;                               //朝向提示物体
    private AIBase tempTargetAI;                                   //当前提示指向的目标
    private void StartShowHint()
    {
        showHintObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "hint_deadman");
        showHintObj.transform.SetParent(effect);
        showHintObj.transform.localPosition = Vector3.zero;
        showHintObj.SetActive(false);
    }
    private void UpdateShow()
    {
        // During a random event the hint turns green and faces RandomEventManage.Inst.showVe3
        // until isClick[0] is set.
        if (GameProp.Inst.isRan)
        {
            IsRedHint(false);
            if (!RandomEventManage.Inst.isClick[0])
                showHintObj.transform.LookAt(RandomEventManage.Inst.showVe3);
            return;
        }

        // While UpdateTranList returns true, the stored target is dropped and a visible hint is
        // hidden in its red state.
        if (UIGameProp.Inst.UpdateTranList())
        {
            if (tempTargetAI != null)
            {
                tempTargetAI = null;
            }
            if (showHintObj.activeSelf)
            {
                IsRedHint(true, false);
            }
        }
        else
        {
            if (tempTargetAI == null)
            {
                // A target is picked once and kept until UpdateTranList returns true; with none,
                // the hint is hidden.
                tempTargetAI = InteractionManager.Inst.GetAtkAIShow();
                if (tempTargetAI == null)
                {
                    IsRedHint(true, false);
                    return;
                }
            }
            if (!showHintObj.activeSelf)
            {
                IsRedHint(true, true);
            }
            // Once visible, the hint faces the target's body every frame.
            showHintObj.transform.LookAt(tempTargetAI.body);
        }
    }

    public void IsRedHint(bool _isRed, bool _isOpen = true)
    {
        // _isOpen sets the root's visibility, and the red and green children are always opposite.
        showHintObj.SetActive(_isOpen);
        showHintObj.transform.Find("red").gameObject.SetActive(_isRed);
        showHintObj.transform.Find("green").gameObject.SetActive(!_isRed);
    }


    #endregion
    private void Update()
    {
        // Order each frame: base update, mana, revive invincibility, map, direction hint, random
        // event, rigidity watchdog, then the ring timer.
        OnUpdate();
        RenewMP();

        if (Time.time - invincibleTime > 3)
        {
            // The isRevive check limits this removal to the invincibility granted in OnRevive.
            if (bufferList.Contains(Buffer.invincible) && isRevive)
            {
                //必要性：持续时间短
                RemoveBuffer(Buffer.invincible);        //复活后短暂无敌时间结束
                isRevive = false;
            }
        }

        //更新地形压黑及显示层
        MapManager.Inst.Update();
        MapManager.Inst.UpdateOcclusion();

        UpdateShow();
        if (isRandom)
        {
            RandomEventManage.Inst.Update(transform.position);
        }
        RigidityTimer();
        CycleTimer();
    }

    private void RenewMP()
    {
        // At most one tick per second, however many frames pass.
        if (Time.time - renewMPTime > 1f)
        {
            renewMPTime = Time.time;
            float holyMpReply = 0;
            // At full HP the holy buff adds RoleDamageCalculation(48, true) to the tick: regen 1.5
            // plus 2 gives 3.5.
            if (bufferList.Contains(Buffer.holy) && hp == maxHp)   //满血时增加回蓝量
            {
                holyMpReply = RoleDamageCalculation(48, true);
            }

            float _tempMpReply = mpReply + holyMpReply;

            MPControl(_tempMpReply);
        }
    }

    private void LateUpdate()
    {
        //不能在等级界面不动作
        if (isDie)
        {
            return;//gamemanager里停止世界更新
        }

        // The camera stops following once the character is dead.
        MainGameProp.Inst.cameras.FollowPlayer(transform.position);
    }

    /// <summary>
    /// 玩家通过编号调用某个技能
    /// </summary>
    /// <param name="_skillID"></param>
    public void ReleaseSkill(int _skillID)
    {
        if (isDie)
        {
            return;
        }
        int _animID = 1;                                       //动作标识1,3是技能

        // Id 0 takes its animation from the basic skill row for roleID; other ids use their role
        // skill row.
        if (_skillID == 0)
        {
            _animID = BasicsSkillReader.Lookup(roleID).animID;
        }
        else
        {
            _animID = RoleSkillReader.Lookup(_skillID).animID;
        }

        // Only the animator state changes here.
        anim.SetInteger("state", _animID);
    }

    /// <summary>
    /// 死亡后处理，播放动画，延时切换到失败场景
    /// </summary>
    protected override void OnDie()
    {
        //死亡动画播放
        anim.SetInteger("state", 90);//对应死亡动画
        // Returns the vertex UI and starts the failure reset with mapState.dieOver.
        UIGameProp.Inst.RecycleVertex(vertexUI.gameObject);
        UIGameProp.Inst.ResetGame(mapState.dieOver);
        MainGameProp.Inst.CreatAudio("7", 1f);
    }

    /// <summary>
    /// 玩家AI数据处理
    /// </summary>
    protected override void OnExitGame()
    {
        UIGameProp.Inst.RecycleVertex(vertexUI.gameObject);
    }
    #region 技能提示
    /// <summary>
    /// The fields below are shared by SkillHintOpen, SkillHintMove and SkillHintEnd.
    /// </summary>
    int skillPos;
    private GameObject skillLand;                                 //技能底部的环
    private GameObject skillHintObj;                              //技能方向提示
    private GameObject skillCenter;                               //技能作用区域
    public GameObject reminders;                                  //技能指向位置
    private float maxRange;                                       //技能最大范围
    private int skillFun;                                         //技能释放方式
    private float skillStartTime;                                 //技能提示开始时间
    /// <summary>
    /// 技能开始，判断技能类型，决定所需要的技能提示预制体
    /// </summary>
    /// <param name="_skillPos">技能在技能栏的位置</param>
    /// <returns>假返回，真cd即时开始</returns>
    public bool SkillHintOpen(int _skillPos)
    {
        RoleSkill _mySkill = RoleSkillReader.Lookup(GetId(_skillPos));
        skillFun = _mySkill.releseMode;

        // Modes 0 and -1 have no aiming hint and return false; SkillHintMove and SkillHintEnd also
        // skip them.
        if (skillFun == 0 || skillFun == -1)
        {
            return false;
        }

        bool _cdtype = true;
        skillPos = _skillPos;
        maxRange = _mySkill.range;
        skillLand = GetSkillObj("land");//每个技能有个底部的环
        reminders = GetSkillObj("reminders");//玩家前方指向的方框，透明，渲染用
        skillStartTime = Time.time;

        // The first target within maxRange of the body, if any, places the hint automatically.
        AIBase _aiBase = InteractionManager.Inst.GetAtkAI(maxRange, body.position);
        // Modes 1 and 4 use "direction", mode 2 "sector", and every other mode "straight".
        if (skillFun == 1)
        {
            skillHintObj = GetSkillObj("direction");//单体瞬发判断
        }
        else if (skillFun == 2)
        {
            skillHintObj = GetSkillObj("sector");//有方向瞬发
        }
        else if (skillFun == 4)
        {
            skillHintObj = GetSkillObj("direction");//持续施法技能，几种方式一致
        }
        else
        {
            skillHintObj = GetSkillObj("straight");//单体持续判断，单体指向，单体弃操控并瞬发一致
        }
        skillCenter = GetSkillObj("coordinate");//作为挂载半径区域的地方，渲染用

        //尺寸进行参数化
        Vector3 _tempScale1 = Vector3.one * maxRange;
        _tempScale1.y = 1;
        skillHintObj.transform.localScale = _tempScale1;
        Vector3 _tempScale2 = Vector3.one * maxRange / 5;
        _tempScale2.y = 1;
        skillLand.transform.Find("Plane").localScale = _tempScale2;
        Vector3 _tempScale3 = Vector3.one * _mySkill.radius;
        _tempScale3.y = 1;
        skillCenter.transform.localScale = skillCenter.transform.localScale = _tempScale3;

        // Mode 5 puts the area under the player and the marker at the body-to-forward offset times
        // maxRange, and returns false.
        if (skillFun == 5)//技能瞬发
        {
            _cdtype = false;
            Vector3 _temp = body.position;
            _temp.y = 0;

            skillCenter.transform.position = _temp;
            Vector3 _temper = (forward.position - body.position) * maxRange + body.position;
            _temper.y = 0;
            reminders.transform.position = _temper;
        }
        else if (_aiBase != null)//优先技能锁定
        {
            _cdtype = false;
            Vector3 _temp = _aiBase.body.position;
            _temp.y = 0;
            skillCenter.transform.position = reminders.transform.position = _temp;
        }
        else
        {
            Vector3 _tempPos = body.position;
            _tempPos.y = 0;
            skillCenter.transform.position = _tempPos;
            Vector3 _temper = (forward.position - body.position) * maxRange + body.position;
            _temper.y = 0;
            reminders.transform.position = _temper;
        }


        skillHintObj.transform.LookAt(reminders.transform);//永远一个方向

        // Mode 3 hides the direction object and keeps the area; every other mode hides the area.
        if (skillFun == 3)//单体指向，特殊判断
        {
            skillHintObj.SetActive(false);
        }
        else
        {
            skillCenter.SetActive(false);//默认不开，
            // Mode 4 idles the player, sets rigidity under RigidityTimer's 2-second limit, hides
            // the ring and gives the direction object a fixed 5 x 5 x 1 scale.
            if (skillFun == 4)//持续瞬发
            {
                anim.SetInteger("state", (int)PlayerAnimNumber.Idle);//暂时用闲置动作
                isRigidity = true;
                skillLand.SetActive(false);
                skillHintObj.transform.localScale = new Vector3(5, 5, 1);
            }
        }

        return _cdtype;
    }

    public void SkillHintMove(Vector2 _distanceVe, float _fx, bool _isStartSkill)
    {
        // Before the skill starts, only mode 3 acts: it pulls an area farther than maxRange back
        // onto that radius. At distance 15 with range 10, the offset is scaled by 10/15.
        if (!_isStartSkill)
        {
            if (skillFun == 3)
            {
                float _distance = Vector3.Distance(
                skillCenter.transform.position,
                new Vector3(body.position.x, 0, body.position.z)
                );
                if (_distance > maxRange)
                {
                    Vector3 _distanceV = (skillCenter.transform.position - new Vector3(
                        body.position.x,
                        0,
                        body.position.z)
                        ) * maxRange / _distance;

                    skillCenter.transform.position = reminders.transform.position =
                        new Vector3(
                        body.position.x + _distanceV.x,
                        0,
                        body.position.z + _distanceV.z);
                }
            }
            return;
        }

        if (skillFun == 0 || skillFun == -1)
        {
            return;
        }
        // Zero input is ignored except in mode 3.
        if (_distanceVe == Vector2.zero && skillFun != 3) return;

        float _endDistance = Vector2.Distance(Vector2.zero, _distanceVe);


        // Input longer than maxRange is cut to that length: (6, 8) with range 5 becomes (3, 4).
        if (_endDistance > maxRange)
        {
            _distanceVe = _distanceVe * maxRange / _endDistance;
        }

        // Clamping comes before this skillFx factor, so the final offset can pass maxRange if
        // skillFx is above 1.
        if (skillFun != 5)
        {
            _distanceVe *= InteractionManager.Inst.skillFx;
        }

        // Input y maps to world z; mode 4 never moves the area or marker.
        if (skillFun != 4)
        {
            skillCenter.transform.position = reminders.transform.position =
                new Vector3(
                body.position.x + _distanceVe.x,
                0,
                body.position.z + _distanceVe.y);
        }
        if (skillFun != 3)
        {
            skillHintObj.transform.LookAt(reminders.transform);
            if (skillFun == 4)//持续施法
            {
                // Mode 4 stretches along z by 10 per second since SkillHintOpen: 0.5 s gives 5.
                skillHintObj.transform.localScale = new Vector3(5, 5, 10 * (Time.time - skillStartTime));
            }
        }
    }

    public void SkillHintEnd()
    {
        // skillFun still holds the mode from the last SkillHintOpen.
        if (skillFun == 0 || skillFun == -1)
        {
            return;
        }

        // The marker stays active; mode 4 also ends the rigidity it set.
        skillLand.SetActive(false);
        skillHintObj.SetActive(false);
        skillCenter.SetActive(false);
        if (skillFun == 4)
        {
            isRigidity = false;
        }
    }

    /// <summary>
    /// 挂载技能提示物体
    /// </summary>
    /// <param name="_name"></param>
    /// <returns></returns>
    GameObject GetSkillObj(string _name)
    {
        GameObject _temp = null;

        bool _isNew = true;
        // Objects are cached by name, so each hint kind is created once and then reactivated.
        foreach (GameObject item in allHintObj)
        {
            if (item.name == _name)
            {
                _temp = item;
                _isNew = false;
                // "reminders" and "coordinate" go under MainGameProp.Inst.effect, and all other
                // hints under this character's effect. Assigning transform.parent keeps the world
                // position.
                if (_name != "reminders" && _name != "coordinate")
                {
                    _temp.transform.parent = effect.transform;
                }
                else
                {
                    _temp.transform.parent = MainGameProp.Inst.effect.transform;
                }
                _temp.SetActive(true);
                break;
            }
        }


        if (_isNew)
        {
            _temp = ObjectPool.GetInstance().GetObj(objectResourcesEnum.HintEffect.ToString(), _name);

            allHintObj.Add(_temp);

            if (_name != "reminders" && _name != "coordinate")
            {
                _temp.transform.parent = effect.transform;
            }
            else
            {
                _temp.transform.parent = MainGameProp.Inst.effect.transform;
            }
            // Only newly created objects are reset to the parent's origin; reused ones keep their
            // local position until the caller places them.
            _temp.transform.localPosition = Vector3.zero;
        }


        return _temp;
    }

    /// <summary>
    /// Grows by one object for each distinct hint name requested.
    /// </summary>
    List<GameObject> allHintObj = new List<GameObject>();
    #endregion
}
