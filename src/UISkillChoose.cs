/*
 * Presents a level-up choice panel with three skill cards, drawn at random by weight, plus a fixed
 * fourth card that raises one random attribute. OnShow builds the eligible pool with
 * CheckSkillpool, draws the cards through LoadRandom3Skills and RefreshSkill, fills the experience
 * panel and paints the slot bar. Clicking a card calls ChooseSkill. A skill the player already
 * owns is upgraded, and a new skill with isInitiative 1 is added at once. A new skill with
 * isInitiative 0 is stored in beChoosenSkill, and the panel switches to the slot bar so that
 * ClickChoosePos can place it. Each finished choice hides the panel, and OnHide then shows the
 * guide, or resumes updates and may show the hint panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISkillChoose : UIBase
{
    public override UILayer Layer
    {
        get
        {
            return UILayer.Back;
        }
    }
    //选择图
    GameObject skillChooseBag;
    //选中技能的图标
    GameObject skillIcon;
    //技能位置选择图
    GameObject skillSetPos;
    //选择标题
    GameObject skillTitle;
    /// <summary>
    /// Set in OnShow when the first parameter is the string "true", and read in OnHide to decide
    /// whether UIGameHint is shown after the panel closes.
    /// </summary>
    bool isHintMap;
    //目前选中的技能ID
    int beChoosenSkill;
    // Use this for initialization
    protected override void OnLoad()
    {
        skillChooseBag = transform.Find("skillChooseBag").gameObject;
        skillSetPos = transform.Find("setSkillPos").gameObject;
        skillIcon = transform.Find("skillIcon").gameObject;
        skillTitle = transform.Find("title_upgradeSkill").gameObject;
        // Each iteration copies i + 1 into its own local pos, so every button's closure keeps its
        // own 1-based slot number. Capturing i directly would give all closures the loop
        // variable's final value.
        for (int i = 0; i < skillSetPos.transform.childCount; i++)
        {
            int pos = i + 1;
            skillSetPos.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(
                () => ClickChoosePos(pos)
            );
        }
        // The fourth card is wired only once here, while the three random cards are rewired on
        // every show in RefreshSkill.
        LoadAddAttr();
    }

    protected override void OnShow(params object[] paramObjects)
    {
        // Resets to the card view each time, because ChooseSkill may have left the slot bar
        // visible the last time the panel was used.
        skillChooseBag.SetActive(true);
        skillTitle.SetActive(true);
        skillSetPos.SetActive(false);
        skillIcon.SetActive(false);
        int total;
        //达到等级要求的技能池
        List<int> skillpool = CheckSkillpool(out total);
        // With fewer than three eligible ids, the duplicate check in LoadRandom3Skills could never
        // finish drawing three distinct skills, so the panel closes instead.
        if (skillpool.Count < 3)
        {
            Debug.LogError("技能池中技能不够3个");
            UIManager.Hide<UISkillChoose>();
            return;
        }
        //在技能池中取出3个技能随机播放
        LoadRandom3Skills(total, skillpool);
        //显示经验
        ExpMessage();
        // A first parameter that is not a string casts to null and counts as false. Clearing
        // isUpdate here is undone in OnHide when no guide is pending.
        if (paramObjects.Length != 0 && paramObjects[0] as string == "true")
        {
            GameProp.Inst.isUpdate = false;
            isHintMap = true;
        }
        else
        {
            isHintMap = false;
        }
        // Slot index i maps to position i + 1, the same numbering ClickChoosePos receives. Example
        // with DowerList[0] = 1: indices 0 to 2 are usable, and index 3 and above show icon "-1"
        // with no effect.
        for (int i = 0; i < skillSetPos.transform.childCount; i++)
        {
            int pos = i + 1;
            int skillID = InteractionManager.Inst.follow.GetId(pos);
            string iconName = "0";
            // A GetId result of -1 is treated as an empty slot. An occupied slot shows its skill
            // icon, and an empty usable slot shows icon "0" with its effect turned on.
            if (skillID != -1)
            {
                skillSetPos.transform.GetChild(i).Find("effect").gameObject.SetActive(false);
                iconName = RoleSkillReader.Lookup(skillID).icon;
            }
            else if (i >= ReadAndWriteFiles.Inst.DowerList[0] + 2)
            {
                skillSetPos.transform.GetChild(i).Find("effect").gameObject.SetActive(false);
                iconName = "-1";
            }
            else
            {
                skillSetPos.transform.GetChild(i).Find("effect").gameObject.SetActive(true);
            }
            skillSetPos.transform.GetChild(i).Find("Icon").GetComponent<Image>().sprite =
                Resources.Load("UI/SkillIcon/" + iconName, typeof(Sprite)) as Sprite;
        }
    }
    /// <summary>
    /// 显示经验
    /// </summary>
    public void ExpMessage()
    {
        PlayerAI player = InteractionManager.Inst.follow;
        transform.Find("skillChooseBag/expMessage/AttrIcon/str/value").GetComponent<Text>().text = player.Power.ToString();
        transform.Find("skillChooseBag/expMessage/AttrIcon/wit/value").GetComponent<Text>().text = player.Wit.ToString();
        transform.Find("skillChooseBag/expMessage/AttrIcon/agi/value").GetComponent<Text>().text = player.Agility.ToString();
        transform.Find("skillChooseBag/expMessage/levelT").GetComponent<Text>().text = "LV  " + player.Level;

        // Multiplying by 1.0f makes the division floating-point. Example: Exp 150 against a level
        // requirement of 100 gives 1.5, which is clamped to a full bar.
        float exp = player.Exp * 1.0f / LevelReader.Lookup(player.Level).exp;
        if (exp > 1)
        {
            exp = 1;
        }
        transform.Find("skillChooseBag/expMessage/exp").GetComponent<Image>().fillAmount = exp;
    }

    /// <summary>
    /// 签出技能池
    /// </summary>
    /// <param name="randomTotal">总随机数字</param>
    /// <returns>技能池list</returns>
    private List<int> CheckSkillpool(out int randomTotal)
    {
        // Scans ids 1 to dataCount and keeps a skill only if the player's level meets its level,
        // its random weight is positive, it is not already at skillMax, and, on first entry only,
        // CheckAttr passes. randomTotal is the sum of the kept weights, for example 10 + 30 + 60 =
        // 100.
        List<int> skillpool = new List<int>();
        randomTotal = 0;
        for (int i = 1; i <= RoleSkillReader.dataCount; i++)
        {
            //只收能抽出的技能（未满级，开局满足专精），不足3个时不弹出，下面的重抽才能结束
            if (RoleSkillReader.Lookup(i).level <= InteractionManager.Inst.follow.Level && RoleSkillReader.Lookup(i).random > 0
                && !(CheckRoleSkill(i) && InteractionManager.Inst.follow.PlayerSkillDict[i].skillLv == RoleSkillReader.Lookup(i).skillMax)
                && (!UIGameProp.Inst.isFirstEnter || CheckAttr(RoleSkillReader.Lookup(i), out string _type)))
            {
                skillpool.Add(i);
                randomTotal += RoleSkillReader.Lookup(i).random;
            }
        }
        return skillpool;
    }
    /// <summary>
    /// 加载并刷新技能池随机出3组技能
    /// </summary>
    /// <param name="randomTotal">总随机数</param>
    /// <param name="skillpool">技能池</param>
    /// <returns>被选取到的三组技能ID</returns>
    private List<int> LoadRandom3Skills(int randomTotal, List<int> skillpool)
    {
        // Draws three cards by weighted roulette and redraws any card that breaks a rule.
        // Afterwards it clears the first-entry flag, so the attribute filtering in this method and
        // in CheckSkillpool applies only once.
        List<int> beRandomSkillIndex = new List<int>();
        bool isHasHero = false;
        bool isFirstEnter = UIGameProp.Inst.isFirstEnter;
        for (int i = 1; i <= 3; i++)
        {
            bool isExist1 = false;//已存在相同的随机技能
            bool isExist2 = false;//随机的技能全为被动技能
            bool isLevel = false;//技能超过等级
            bool isLower = false;//技能已满级
            bool isAttr = false;//技能未达到专精属性要求
            bool isHasHeroSkill = false;//是否已经存在天命之子技能
            bool isCustomRandom = false;//第一次进游戏技能引导
            int newIndex = 0;
            do
            {
                // Random.Range with integer arguments excludes the upper bound, so the value lies
                // in [0, randomTotal).
                int randomValue = Random.Range(0, randomTotal);
                isExist1 = false;//已存在相同的随机技能
                isExist2 = false;//随机的技能全为被动技能
                isLevel = false;//技能超过等级
                isLower = false;//技能已满级
                isAttr = false;//技能未达到专精属性要求
                isHasHeroSkill = false;//是否已经存在天命之子技能
                isCustomRandom = false;//第一次进游戏技能引导
                newIndex = 0;//根据随机值获得的技能ID
                for (int j = 0; j < skillpool.Count; j++)
                {
                    newIndex = skillpool[j];
                    // Subtracts weights in pool order and picks the first skill that drives the
                    // value below zero. Example: weights 10, 30, 60 with value 35 give 35 - 10 =
                    // 25, then 25 - 30 = -5, so the second skill is picked.
                    randomValue -= RoleSkillReader.Lookup(skillpool[j]).random;
                    if (randomValue < 0)
                    {
                        //获得的技能和上两个都是被动技能（池中有主动技能时才重抽）
                        if (i == 3
                            && RoleSkillReader.Lookup(beRandomSkillIndex[0]).isInitiative == 1
                            && RoleSkillReader.Lookup(beRandomSkillIndex[1]).isInitiative == 1
                            && RoleSkillReader.Lookup(newIndex).isInitiative == 1
                            && skillpool.Exists(id => RoleSkillReader.Lookup(id).isInitiative != 1))
                        {
                            isExist2 = true;
                        }
                        //已存在相同的随机技能
                        if (beRandomSkillIndex.Contains(newIndex))
                        {
                            isExist1 = true;
                        }
                        //获取技能等级大于当前角色等级
                        if (RoleSkillReader.Lookup(newIndex).level > InteractionManager.Inst.follow.Level)
                        {
                            Debug.Log(RoleSkillReader.Lookup(newIndex).functions);
                            isLevel = true;
                        }
                        //角色了已有技能出现技能到达最大等级
                        if (CheckRoleSkill(newIndex))
                        {
                            int lv = InteractionManager.Inst.follow.GetDict<int>(newIndex, PlayerDictType.skillLv);
                            if (RoleSkillReader.Lookup(newIndex).skillMax == lv)
                            {
                                Debug.Log("该技能已到达最大等级");
                                isLower = true;
                            }
                        }
                        string type;
                        //天命之子技能加成
                        if (InteractionManager.Inst != null && !isHasHero && !isFirstEnter)
                        {
                            if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.hero))
                            {
                                type = "";
                                if (!CheckAttr(RoleSkillReader.Lookup(newIndex), out type))
                                {
                                    isAttr = true;
                                    isHasHero = true;
                                    Debug.LogError("天命之子");
                                }
                            }
                        }
                        //非开局直接取随机出的技能
                        if (!isFirstEnter)
                        {
                            break;
                        }
                        //刚开局只取满足专精要求的技能
                        string str = "";
                        if (CheckAttr(RoleSkillReader.Lookup(newIndex), out str))
                        {
                            break;
                        }
                        isCustomRandom = true;
                        break;
                    }
                }

            } while (isExist1 || isExist2 || isLevel || isLower || isAttr || isHasHeroSkill || isCustomRandom);
            // The card index i runs 1 to 3, matching the skillChoose1 to skillChoose3 objects that
            // RefreshSkill looks up.
            beRandomSkillIndex.Add(newIndex);
            RefreshSkill(i, newIndex);
        }
        UIGameProp.Inst.isFirstEnter = false;
        return beRandomSkillIndex;
    }
    /// <summary>
    /// 刷新技能
    /// </summary>
    /// <param name="index">序列</param>
    /// <param name="id">技能ID</param>
    private void RefreshSkill(int index, int id)
    {
        Transform skillChoose = transform.Find("skillChooseBag/skillChoose" + index);
        Button skillBtn = skillChoose.Find("skillChooseBtn").GetComponent<Button>();
        Text skillName = skillChoose.Find("skillName").GetComponent<Text>();
        Text skillLimit = skillChoose.Find("skillLimit").GetComponent<Text>();
        Text skillIntro = skillChoose.Find("skillIntro").GetComponent<Text>();
        Text skillLv = skillChoose.Find("skillLv").GetComponent<Text>();
        // An id above dataCount is logged and replaced with id 1, so the lookup below still gets a
        // row.
        if (id > RoleSkillReader.dataCount)
        {
            Debug.LogError("随机数字超过数据上限");
            id = 1;
        }
        RoleSkill _skill = RoleSkillReader.Lookup(id);
        string _type = "";
        // One call supplies both the attribute name shown in the limit text and whether the card
        // may be picked.
        bool isAttr = CheckAttr(_skill, out _type);
        skillChoose.Find("land").GetComponent<Image>().sprite = Resources.Load("UI/Other/BG_Selection_" + _skill.type, typeof(Sprite)) as Sprite;
        bool isHave = CheckRoleSkill(_skill.ID);
        skillBtn.GetComponent<Image>().sprite =
            Resources.Load("UI/SkillIcon/" + _skill.icon, typeof(Sprite)) as Sprite;
        // The cards are reused across shows, so old listeners are removed first. Otherwise a click
        // would also fire the choices from earlier draws.
        skillBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        // A card whose attribute requirement is not met gets no listener and does nothing when
        // clicked, unless test mode is on.
        if (isAttr || MainGameProp.Inst.isTest)
        {
            skillBtn.GetComponent<Button>().onClick.AddListener(() => ChooseSkill(_skill, isHave));
        }
        skillName.text = _skill.functions;
        // Shows the level the skill will reach. Example: an owned skill at level 2 shows "等级3",
        // and a new skill shows 1.
        int curLv = isHave ? InteractionManager.Inst.follow.PlayerSkillDict[_skill.ID].skillLv + 1 : 1;
        skillLv.GetComponent<Text>().text = "等级" + curLv.ToString();
        // A pre of 0 means there is no attribute requirement, so the limit line is hidden;
        // otherwise it turns red while the requirement is unmet.
        if (_skill.pre == 0)
        {
            skillLimit.gameObject.SetActive(false);
        }
        else
        {
            skillLimit.gameObject.SetActive(true);
            skillLimit.text = "(需要" + _type + _skill.pre + "以上)";
            if (isAttr)
            {
                skillLimit.color = Color.white;
            }
            else
            {
                skillLimit.color = Color.red;
            }
        }
        skillIntro.text = _skill.introduce;
    }
    private void LoadAddAttr()
    {
        // Only the button listener set here is kept; the fourth card's texts are not changed by
        // this class.
        Transform skillChoose = transform.Find("skillChooseBag/skillChoose4");
        Button skillBtn = skillChoose.Find("skillChooseBtn").GetComponent<Button>();
        Text skillName = skillChoose.Find("skillName").GetComponent<Text>();
        Text skillLimit = skillChoose.Find("skillLimit").GetComponent<Text>();
        Text skillIntro = skillChoose.Find("skillIntro").GetComponent<Text>();
        Text skillLv = skillChoose.Find("skillLv").GetComponent<Text>();
        skillBtn.onClick.AddListener(AddAttr);
    }
    private void AddAttr()
    {
        // Picks index 0, 1 or 2 and builds a three-entry list with a single 1 there. Example:
        // rdValue 1 gives [0, 1, 0], which is passed to Upgrade.
        int rdValue = Random.Range(0, 3);
        List<int> lst = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            lst.Add(i == rdValue ? 1 : 0);
        }
        InteractionManager.Inst.follow.Upgrade(lst);
        MainGameProp.Inst.CreatAudio("2");
        UIManager.Hide<UISkillChoose>();
    }
    /// <summary>
    /// 检测专精
    /// </summary>
    /// <param name="_skill">技能</param>
    /// <param name="_type">检测出来的专精</param>

    private bool CheckAttr(RoleSkill _skill, out string _type)
    {
        int attr = 0;
        _type = "";
        // For "none" or any unknown type, attr stays 0 and _type stays empty, so the check passes
        // only when pre is 0 or less. Example: type "wit" with Wit 12 and pre 15 returns false and
        // sets _type to "智力".
        switch (_skill.type)
        {
            case "wit":
                _type = "智力";
                attr = InteractionManager.Inst.follow.Wit;
                break;
            case "agility":
                _type = "敏捷";
                attr = InteractionManager.Inst.follow.Agility;
                break;
            case "str":
                _type = "力量";
                attr = InteractionManager.Inst.follow.Power;
                break;
            case "none":
                break;
            default:
                break;
        }
        if (attr >= _skill.pre)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 选择技能
    /// </summary>
    /// <param name="_skill">技能资源表</param>
    /// <param name="isHave">是否拥有</param>
    private void ChooseSkill(RoleSkill _skill, bool isHave)
    {
        MainGameProp.Inst.CreatAudio("2");
        // Any other isInitiative value falls through all three branches and only plays the sound.
        if (isHave)
        {
            Debug.Log("升级技能");
            InteractionManager.Inst.follow.UpgradeSkill(_skill.ID);
            UIGameProp.Inst.UpdateMessage(3);
            UIManager.Hide<UISkillChoose>();
        }
        else if (_skill.isInitiative == 0)
        {
            // The panel stays open here; the skill is placed only when a usable slot is clicked in
            // ClickChoosePos.
            beChoosenSkill = _skill.ID;
            skillChooseBag.SetActive(false);
            skillSetPos.SetActive(true);
            skillTitle.SetActive(false);
            skillIcon.SetActive(true);
            skillIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Other/BG_Selection_" + _skill.type);
            skillIcon.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/SkillIcon/" + _skill.icon);

        }
        else if (_skill.isInitiative == 1)
        {
            Debug.Log("被动技能添加");
            UIManager.Hide<UISkillChoose>();
            // A slot of -1 is passed, so this path does not take one of the slot bar positions.
            InteractionManager.Inst.follow.AddSkill(_skill.ID, -1, false);
        }
    }
    private void ClickChoosePos(int i)
    {
        // Rejects positions beyond DowerList[0] + 2, the same limit that OnShow marks with icon
        // "-1", and rejects clicks made before any skill has been chosen.
        if (i > ReadAndWriteFiles.Inst.DowerList[0] + 2)
            return;
        if (beChoosenSkill == 0)
            return;
        InteractionManager.Inst.follow.AddSkill(beChoosenSkill, i, false);
        UIGameProp.Inst.UpdateMessage(3);
        UIManager.Hide<UISkillChoose>();
    }
    /// <summary>
    /// 检测角色怪物技能
    /// </summary>
    /// <param name="id">技能ID</param>
    /// <returns>是否已拥有技能</returns>
    private bool CheckRoleSkill(int id)
    {
        return InteractionManager.Inst.follow.PlayerSkillDict.ContainsKey(id);
    }
    protected override void OnHide()
    {
        // While the first guide flag is 0, the start guide is shown and the flag is set, and
        // isUpdate is left as it is. Otherwise updates resume and the hint panel opens if OnShow
        // asked for it.
        if (ReadAndWriteFiles.Inst.GuideList[0] == 0)
        {
            UIManager.Show<UIGuide>("GameStart");
            ReadAndWriteFiles.Inst.SetGuideList(0);
        }
        else
        {
            GameProp.Inst.isUpdate = true;
            if (isHintMap)
            {
                UIManager.Show<UIGameHint>();
            }
        }

        //技能音效
        MainGameProp.Inst.CreatAudio("8");

        // 刷新怪物刷新点
        if (UIGameProp.Inst.isBornEvent)
        {
            MainGameProp.Inst.CreateAudioDelay(0.5f,"53");
            UIGameProp.Inst.isBornEvent = false;
        }
    }
    private void OnPropChange(EventsNotify _notifyEvent)
    {

    }
    private void Ensure()
    {

    }


}
