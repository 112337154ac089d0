/*
 * Holds the state of one run and drives it. StartGame resets the reward pool and skill list,
 * builds the map and spawns the hero; ExitGame returns the units to the object pool and tears the
 * map down. In between, monster deaths feed SetAwardPool and events and boxes feed GetAward.
 * GetAwardPool writes the gold and talent pieces to the save and empties the pool. The class also
 * maps monster and skill IDs to their AI and skill classes. Other code reads isUpdate and isMain
 * to tell whether play is running and whether the hero is in the city.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一局游戏的数据与流程：开始、退出、暂停，怪物AI与技能的创建，一局的奖励池。
/// </summary>
public class GameProp
{
    public static GameProp Inst { get { return Singleton<GameProp>.Inst; } }

    /// <summary>
    /// 游戏逻辑是否进行（升级、加载、结算等面板打开时为假，波次计时随之停下）
    /// </summary>
    public bool isUpdate = true;

    /// <summary>
    /// 是否在主城（进入一局后 UILoading 置假）
    /// </summary>
    public bool isMain = true;

    /// <summary>
    /// 朝向提示是否指向随机事件
    /// </summary>
    public bool isRan;

    public bool isTest;

    /// <summary>
    /// 弹道的高度（地图地面平坦，在 y = 0 上）
    /// </summary>
    public float high = 1f;

    /// <summary>
    /// 上阵技能ID，第0个是普通攻击（BasicsSkill 行号 = 角色ID）
    /// </summary>
    public List<int> skillIDList = new List<int>();

    #region 流程

    /// <summary>
    /// 开始一局：重置数据，生成地图，在出生点创建角色，打开游戏界面
    /// </summary>
    public void StartGame()
    {
        // ExitGame does not reset these fields, so every run starts from the values set here.
        isUpdate = true;
        isRan = false;
        // New containers replace the old ones, so anything the last run left unsettled by
        // GetAwardPool is dropped.
        awardList = new int[2];
        awardTalentPool = new Dictionary<string, int>();
        int _roleID = ReadAndWriteFiles.Inst.RoleID;
        // The run starts with only the basic attack, whose ID equals the role ID.
        skillIDList = new List<int> { _roleID };

        MapManager.Inst.StartGame();
        // The hero is created after MapManager.StartGame because BornPos comes from the map built
        // there.
        InteractionManager.Inst.CreatPlayer(MapManager.Inst.mapCreat.BornPos, 0, roleEnum.role, _roleID);
        UIManager.Show<UIGame>();
        UIManager.Show<UISkillChoose>("true");
    }

    /// <summary>
    /// 退出一局：单位停止，角色和怪物回到对象池，地图拆除，回到主城的界面由调用者打开
    /// </summary>
    public void ExitGame()
    {
        //本局的升级界面随本局关闭
        UIManager.Hide<UIGameUpgrade>();
        UIManager.Hide<UISkillChoose>();
        InteractionManager.Inst.ExitGame();

        // Null entries are skipped so that monster objects already destroyed do not throw.
        foreach (DeadmanAI item in MapManager.Inst.DeadmanList)
        {
            if (item == null)
            {
                continue;
            }
            // 死亡未满0.5秒的怪物还拿着血条（活着的在 OnExitGame 里已回收）
            if (item.HP <= 0 && item.VertexUI != null)
            {
                UIGameProp.Inst.RecycleVertexDeadman(item.DeadMan, item.VertexUI.gameObject);
            }
            RecycleAI(item);
        }
        MapManager.Inst.ExitGame();

        // Monsters are recycled before the hero, and follow is cleared only afterward.
        if (InteractionManager.Inst.follow != null)
        {
            RecycleAI(InteractionManager.Inst.follow);
        }
        InteractionManager.Inst.follow = null;
        // With isMain true, any AwardObj still on the map recycles itself on its next Update.
        isMain = true;
    }

    /// <summary>
    /// 单位回池：特效容器里开着的物体回收，AI组件移除，物体回收
    /// </summary>
    void RecycleAI(AIBase _ai)
    {
        foreach (Transform item in _ai.Effect)
        {
            if (item.gameObject.activeSelf)
            {
                ObjectPool.GetInstance().RecycleObj(item.gameObject);
            }
        }
        // Destroy removes the component only at the end of the frame, so _ai.gameObject can still
        // be read on the next line. The object goes back to the pool without its AI component.
        Object.Destroy(_ai);
        ObjectPool.GetInstance().RecycleObj(_ai.gameObject);
    }

    /// <summary>
    /// 暂停：停住时间
    /// </summary>
    public void OnPause(bool _isPause)
    {
        // A timeScale of 0 stops scaled time but not Update calls; isUpdate is a separate switch.
        Time.timeScale = _isPause ? 0 : 1;
    }

    #endregion

    #region 创建

    /// <summary>
    /// 给怪物物体加上它ID（Deadman表）所需的AI；没有专用AI的怪物用通用的 ArmorPigAI
    /// </summary>
    public DeadmanAI AgainDeadmanAI(int _id, GameObject _obj)
    {
        // IDs with no case of their own fall through to ArmorPigAI; for example, ID 4 gets an
        // ArmorPigAI.
        switch (_id)
        {
            case 1:
                return _obj.AddComponent<SlimeAI>();
            case 2:
                return _obj.AddComponent<SlimeFireAI>();
            case 3:
                return _obj.AddComponent<SlimeMaterAI>();
            case 5:
                return _obj.AddComponent<GroundDemonAI>();
            case 6:
                return _obj.AddComponent<SlimeBossAI>();
            case 16:
                return _obj.AddComponent<PortalAI>();
            case 17:
                return _obj.AddComponent<GhostAI>();
            default:
                return _obj.AddComponent<ArmorPigAI>();
        }
    }

    /// <summary>
    /// 玩家技能：RoleSkill 的ID对应的技能类
    /// </summary>
    static readonly Dictionary<int, System.Func<SkillBase>> roleSkills = new Dictionary<int, System.Func<SkillBase>>
    {
        { 1, () => new BeeVenom() },
        { 2, () => new Ignite() },
        { 3, () => new BigThunder() },
        { 4, () => new Blink() },
        { 5, () => new BloodFrenzy() },
        { 6, () => new BombHoax() },
        { 7, () => new BrokenSin() },
        { 8, () => new Catalysis() },
        { 9, () => new Charge() },
        { 10, () => new ClearOperation() },
        { 11, () => new CriticalStrike() },
        { 12, () => new DaoFan() },
        { 13, () => new DeathDuel() },
        { 14, () => new SnakeVenom() },
        { 15, () => new DragonSword() },
        { 16, () => new DragonTeeth() },
        { 17, () => new DragonView() },
        { 18, () => new Flash() },
        { 19, () => new Execute() },
        { 20, () => new Fireball() },
        { 21, () => new FireballBig() },
        { 22, () => new CopySkill() },
        { 23, () => new FireballDir() },
        { 24, () => new FiveStrike() },
        { 25, () => new FlameStrike() },
        { 26, () => new FlyKnife() },
        { 27, () => new FlyKnifeDir() },
        { 28, () => new HalfmoonSlash() },
        { 29, () => new Higanbana() },
        { 30, () => new Iatrotechnics() },
        { 31, () => new IceLance() },
        { 32, () => new LeftStrike() },
        { 33, () => new LightningChain() },
        { 34, () => new Outflank() },
        { 35, () => new OutflankDir() },
        { 36, () => new PoisonDart() },
        { 37, () => new Bloodthirsty() },
        { 38, () => new Dodge() },
        { 39, () => new ManaSuck() },
        { 40, () => new MagicSword() },
        { 41, () => new Talent() },
        { 42, () => new Bottomforce() },
        { 43, () => new Alert() },
        { 44, () => new Hare() },
        { 45, () => new WindSword() },
        { 46, () => new Hearteye() },
        { 47, () => new CausticFinale() },
        { 48, () => new Holy() },
        { 49, () => new LeftShield() },
        { 50, () => new RightSword() },
        { 51, () => new RecoverSing() },
        { 52, () => new Regenerate() },
        { 53, () => new Requiem() },
        { 54, () => new RequiemDir() },
        { 55, () => new Rush() },
        { 56, () => new SnowBall() },
        { 57, () => new Thunder() },
        { 58, () => new Trample() },
        { 59, () => new TrampleDir() },
        { 60, () => new Vibrate() },
        { 61, () => new Fireball() },
        { 62, () => new Thunder() },
        { 63, () => new DemonSkill1() },
    };

    /// <summary>
    /// 怪物技能：MonsterSkill 的ID对应的技能类
    /// </summary>
    static readonly Dictionary<int, System.Func<SkillBase>> deadmanSkills = new Dictionary<int, System.Func<SkillBase>>
    {
        { 1, () => new Cloaking() },
        { 2, () => new Cobweb() },
        { 3, () => new EXCobweb() },
        { 4, () => new EXVenom() },
        { 5, () => new EXXuLiSprint() },
        { 6, () => new FlameJet() },
        { 7, () => new InvincibleSkill() },
        { 8, () => new ParabolaBarrage() },
        { 9, () => new PassiveDeceleration() },
        { 10, () => new SelfDestruction() },
        { 11, () => new ShremSplit() },
        { 12, () => new SummonDemons() },
        { 13, () => new SummonGhost() },
        { 14, () => new SurroundedBarrage() },
        { 15, () => new SurroundedBarrageMax() },
        { 16, () => new TheBarrage() },
        { 17, () => new TheBarrageMax() },
        { 18, () => new Venom() },
        { 19, () => new XuLiJump() },
        { 20, () => new XuLiSpeed() },
        { 21, () => new XuLiSprint() },
    };

    /// <summary>
    /// 创建技能并绑定到单位：普通攻击按类别，其它按ID查表
    /// </summary>
    public SkillBase AgainSkill(AIBase _owner, skillEnum _kind, int _id)
    {
        SkillBase _skill;
        switch (_kind)
        {
            case skillEnum.roleBasics:
                _skill = new GeneralAttack();
                break;
            case skillEnum.deadmanBasics:
                _skill = new DeadmanAttack();
                break;
            case skillEnum.role:
                // The indexer throws KeyNotFoundException for an ID missing from roleSkills. Each
                // call runs the factory, so every owner gets its own skill instance. IDs 61 and 62
                // reuse the Fireball and Thunder classes, and the ID passed to Init tells them
                // apart.
                _skill = roleSkills[_id]();
                break;
            // Any kind other than the three above is treated as a monster skill and looked up in
            // deadmanSkills.
            default:
                _skill = deadmanSkills[_id]();
                break;
        }
        // Init runs after construction so that every skill, basic or not, learns its owner, kind
        // and ID the same way.
        _skill.Init(_owner, _kind, _id);
        return _skill;
    }

    #endregion

    #region 奖励池

    /// <summary>
    /// Index 0 holds the run's gold and index 1 the experience not yet given out through drops.
    /// </summary>
    int[] awardList = new int[2];

    /// <summary>
    /// 本局的奖励：[0] 金币，[1] 经验
    /// </summary>
    public int[] AwardList
    {
        get { return awardList; }
    }

    Dictionary<string, int> awardTalentPool = new Dictionary<string, int>();

    /// <summary>
    /// 本局掉落的天赋碎片：天赋ID（字符串）→ 数量
    /// </summary>
    public Dictionary<string, int> AwardTalentPool
    {
        get { return awardTalentPool; }
    }

    /// <summary>
    /// 怪物死亡的掉落记入奖励池（恶魔契约金币翻倍）
    /// </summary>
    public void SetAwardPool(int _money, int _exp, List<RoleTalent> _talents)
    {
        // This reads follow, so a hero must exist when a monster's drop is recorded. Only gold is
        // doubled: 15 gold with demonMoneyDouble adds 30.
        if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.demonMoneyDouble))
        {
            _money *= 2;
        }
        awardList[0] += _money;
        awardList[1] += _exp;
        foreach (RoleTalent item in _talents)
        {
            // Talent pieces are keyed by RoleTalent ID as a string. GetAward's addTalent converts
            // index 0 to key "1" so that both paths share keys.
            string _key = item.ID.ToString();
            awardTalentPool.TryGetValue(_key, out int _num);
            awardTalentPool[_key] = _num + 1;
        }
    }

    /// <summary>
    /// 随机掉落一种天赋碎片
    /// </summary>
    public RoleTalent DropRoleTalent()
    {
        // The integer Random.Range excludes its maximum, so the draw runs from ID 1 to dataCount.
        // This relies on talent IDs being contiguous from 1.
        return RoleTalentReader.Lookup(Random.Range(1, RoleTalentReader.dataCount + 1));
    }

    /// <summary>
    /// 金币加成（天赋 gold）
    /// </summary>
    public int DropGoldAdd()
    {
        // The cast truncates: with 205 gold and a goldDrop of 0.1 the bonus is 20.
        return (int)(awardList[0] * InteractionManager.Inst.follow.goldDrop);
    }

    /// <summary>
    /// 结算：金币（含加成）和天赋碎片存档，奖励池清空
    /// </summary>
    public void GetAwardPool()
    {
        // The save gets the base gold plus the bonus, for example 205 + 20 = 225.
        ReadAndWriteFiles.Inst.SetGold(awardList[0] + DropGoldAdd());
        foreach (KeyValuePair<string, int> item in awardTalentPool)
        {
            // The key is turned back into a zero-based talent index, so key "1" goes to index 0.
            ReadAndWriteFiles.Inst.SetTalentPiecesList(item.Value, int.Parse(item.Key) - 1);
        }
        // The pool is replaced after saving, so a second GetAwardPool in the same run saves
        // nothing more.
        awardList = new int[2];
        awardTalentPool = new Dictionary<string, int>();
    }

    #endregion

    #region 事件奖励

    //要看完广告才给的奖励
    string movieAward = "null";

    /// <summary>
    /// 事件、商品、宝箱的奖励。"null" 没有；否则 "种类;值" 用 '|' 连接：
    /// addMoney 正数进本局金币，负数是从存档金币付的价钱（写在最前，金币不够则整个奖励不给）；
    /// addExp、addPower、addWit、addAgility、addAtk（数值）；addBuff（Buffer 名，两个恶魔buff是一份契约）；
    /// addSkill（已有则升级，没有则作为被动技能学会）；addTalent（天赋序号0..11，一个碎片进本局奖励池）；
    /// 含 advice 的奖励先放广告，看完由 AwardMovie 给出。
    /// </summary>
    public void GetAward(string _award)
    {
        // The whole award string waits for the ad, and nothing in it is given until AwardMovie
        // runs.
        if (isAdvice(_award))
        {
            movieAward = _award;
            AdManager.Inst.action_ShowReward(AdType.BoxAwardAd);
            return;
        }
        PlayerAI _role = InteractionManager.Inst.follow;
        List<string> _demon = new List<string>();
        // "null" has no ';', so _kv[0] is "null", no case matches, and nothing is given.
        foreach (string item in _award.Split('|'))
        {
            string[] _kv = item.Split(';');
            switch (_kv[0])
            {
                case "addMoney":
                    int _money = int.Parse(_kv[1]);
                    if (_money >= 0)
                    {
                        awardList[0] += _money;
                    }
                    else if (!ReadAndWriteFiles.Inst.SetGold(_money))
                    {
                        UIGameProp.Inst.HintTextMessage("金币不足");
                        return;
                    }
                    break;
                case "addExp":
                    _role.ExpAdd(float.Parse(_kv[1]));
                    break;
                case "addPower":
                    _role.AddPower(int.Parse(_kv[1]));
                    break;
                case "addWit":
                    _role.AddWit(int.Parse(_kv[1]));
                    break;
                case "addAgility":
                    _role.AddAgility(int.Parse(_kv[1]));
                    break;
                case "addAtk":
                    _role.AddAtk(float.Parse(_kv[1]), 1);
                    break;
                case "addBuff":
                    // Demon buffs are collected rather than applied, because they only take effect
                    // as a pair.
                    if (_kv[1].StartsWith("demon"))
                    {
                        _demon.Add(_kv[1]);
                    }
                    else
                    {
                        // Enum.Parse throws ArgumentException for a name that is not a Buffer
                        // member.
                        _role.AddBuffComeRoleAI((Buffer)System.Enum.Parse(typeof(Buffer), _kv[1]));
                    }
                    break;
                case "addSkill":
                    int _id = int.Parse(_kv[1]);
                    // A skill the hero already has is upgraded instead of being learned a second
                    // time.
                    if (_role.PlayerSkillDict.ContainsKey(_id))
                    {
                        _role.UpgradeSkill(_id);
                    }
                    else
                    {
                        _role.AddSkill(_id, -1);
                    }
                    UIGameProp.Inst.UpdateMessage(3);
                    break;
                case "addTalent":
                    // The zero-based index becomes the one-based key that SetAwardPool uses:
                    // "addTalent;0" adds to key "1".
                    string _key = (int.Parse(_kv[1]) + 1).ToString();
                    awardTalentPool.TryGetValue(_key, out int _num);
                    awardTalentPool[_key] = _num + 1;
                    break;
            }
        }
        // A contract needs exactly two demon buffs; a single demon buff, or three, grants nothing.
        if (_demon.Count == 2)
        {
            _role.UpgradeDemonSkill2(_demon[0], _demon[1]);
        }
    }

    /// <summary>
    /// 这个奖励是否要先看广告
    /// </summary>
    public bool isAdvice(string _award)
    {
        // This is a plain substring test, so "advice" anywhere in the string triggers an ad.
        return _award.Contains("advice");
    }

    /// <summary>
    /// 广告看完：给出等着的奖励（广告标记换成 null）
    /// </summary>
    public void AwardMovie()
    {
        string _award = movieAward;
        // The stored award is cleared first, so a repeated AwardMovie only passes "null" and gives
        // nothing.
        movieAward = "null";
        // Only the exact text "advice;0" is replaced. If any other "advice" text remains, isAdvice
        // sends the award back to the ad.
        GetAward(_award.Replace("advice;0", "null"));
    }

    #endregion
}
