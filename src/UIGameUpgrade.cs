/*
 * Lets the player spend a budget of points across three stats: power, wit and agility, at indices
 * 0 to 2. The plus and minus buttons move points in a pending list, and the display adds them to
 * the stat values read at show time. UIGameProp.Inst.addNumList holds the points already
 * committed, capped per stat. An UpgradeEvent notification sets the budget. Ensure commits the
 * points to the follower, logs one analytics event per point and moves on to UISkillChoose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGameUpgrade : UIBase
{
    List<Transform> addObj = new List<Transform>();

    /// <summary>
    /// Points pending this session for each stat, reset to zero in AgainShow.
    /// </summary>
    List<int> addNumList = new List<int>();
    /// <summary>
    /// Stat values taken from the follower at show time; the display adds pending points to them.
    /// </summary>
    List<int> startNumList = new List<int>();
    /// <summary>
    /// Points to spend in one session. OnPropChange overwrites it with three times the level, so
    /// level 2 gives 6.
    /// </summary>
    int addMax = 5;
    /// <summary>
    /// Cap on committed plus pending points in any single stat.
    /// </summary>
    int maxAddNum = 20;
    public override UILayer Layer => UILayer.Back;
    protected override void OnLoad()
    {
        addObj.Add(transform.Find("power"));
        addObj.Add(transform.Find("wit"));
        addObj.Add(transform.Find("agility"));

        foreach(var tran in addObj)
        {
            addNumList.Add(0);
            startNumList.Add(0);
        }

        for (int i = 0; i < 3; i++)
        {
            int _i = i;
            addObj[_i].Find("add").GetComponent<Button>().onClick.AddListener(() => { UpgradeNumBtu(_i, true); });
            addObj[_i].Find("minus").GetComponent<Button>().onClick.AddListener(() => { UpgradeNumBtu(_i, false); });
        }
        transform.Find("ensureBtu").GetComponent<Button>().onClick.AddListener(Ensure);
    }
    private void UpgradeNumBtu(int _id, bool _isAdd)
    {
        // Committed plus pending points in this stat. At the cap, adding is refused and the plus
        // icon is shown closed.
        int _nowStart = UIGameProp.Inst.addNumList[_id] + addNumList[_id];
        if (_isAdd && _nowStart >= maxAddNum)
        {
            ChangeText(_id, true);
            return;
        }

        int _nowAllNum = 0;
        foreach (var _item in addNumList)
        {
            _nowAllNum += _item;
        }
        // Adding is refused once the session budget is spent. Removing is refused when this stat
        // has no pending points, so committed points can never be taken back.
        if (_isAdd && _nowAllNum >= addMax || !_isAdd && addNumList[_id] <= 0)
        {
            return;
        }

        Text _text = addObj[_id].Find("num").GetComponent<Text>();
        int _startNum = addNumList[_id] + startNumList[_id];
        if (_isAdd)
        {
            _nowAllNum++;
            addNumList[_id]++;
            // Shows the new value: a stat of 10 with 2 pending shows 13 after an add.
            _text.text = "<color=#FCFF97>" + (_startNum + 1) + "</color>";
        }
        else
        {
            _nowAllNum--;
            addNumList[_id]--;
            _text.text = "<color=#FCFF97>" + (_startNum - 1) + "</color>";
        }

        // Shows the remaining budget, e.g. 6 minus 3 spent shows 3.
        transform.Find("num").GetComponent<Text>().text = "" + (addMax - _nowAllNum);

        // Closes the plus icon when this add reaches the cap; with 19 committed, the first add
        // reaches 20.
        if (_isAdd && _nowStart + 1 >= maxAddNum)
        {
            ChangeText(_id, true);
            return;
        }
        // A remove, or an add still under the cap, restores the normal description and the open
        // icon.
        ChangeText(_id);

    }

    protected override void OnShow(params object[] paramObjects)
    {
        NotifierDispense.Attach(UIGameProp.UpgradeEvent.Name, OnPropChange);
        AgainShow();
        ChallengeManager.Inst.SetChallenge(ChallengeType.LvUpChallenge);
    }
    /// <summary>
    /// 刷新属性
    /// </summary>
    private void RefreshAttr()
    {
        
    }
    private void AgainShow()
    {
        // The follower's current stats seed the display. The remaining-points label is not set
        // here but in OnPropChange.
        var _follow = InteractionManager.Inst.follow;
        startNumList[0] = _follow.Power;
        startNumList[1] = _follow.Wit;
        startNumList[2] = _follow.Agility;

        for (int i = 0; i < addNumList.Count; i++)
        {
            addNumList[i] = 0;
            addObj[i].Find("num").GetComponent<Text>().text = "" + startNumList[i];
        }

        for (int i = 0; i < startNumList.Count; i++)
        {
            ChangeText(i);
        }
    }

    /// <summary>
    /// Refreshes one stat's description and plus icon. The description and open icon show only
    /// while committed points are below the cap and _isClose is false; otherwise the cap text and
    /// closed icon show. _isClose covers pending points reaching the cap, which the committed count
    /// alone does not see.
    /// </summary>
    private void ChangeText(int _i, bool _isClose = false)
    {
        Text _powerText = transform.Find("power/explain").GetComponent<Text>();
        Text _witText = transform.Find("wit/explain").GetComponent<Text>();
        Text _agilityText = transform.Find("agility/explain").GetComponent<Text>();

        string atkStr = "、<color=#FF0000>提升攻击力</color>";
        string maxStr = "达到成长上限";
        int roleID = InteractionManager.Inst.follow.RoleID;
        switch (_i)
        {
            case 0:
                var _powerTran = transform.Find("power/add");
                if (UIGameProp.Inst.addNumList[_i] < maxAddNum && !_isClose)
                {
                    _powerText.text = "提升生命值上限、伤害减免";
                    // Roles 1 and 2 get atkStr appended for power; wit and agility do the same for
                    // roles 4 and 3.
                    if (roleID == 1 || roleID == 2)
                    {
                        _powerText.text += atkStr;
                    }
                    IsOpenAdd(_powerTran, true);
                }
                else
                {
                    _powerText.text = maxStr;
                    IsOpenAdd(_powerTran, false);
                }
                break;
            case 1:
                var _witTran = transform.Find("wit/add");
                if (UIGameProp.Inst.addNumList[_i] < maxAddNum && !_isClose)
                {
                    _witText.text = "提升魔法值上限、魔法恢复速度";
                    if (roleID == 4)
                    {
                        _witText.text += atkStr;
                    }
                    IsOpenAdd(_witTran, true);
                }
                else
                {
                    _witText.text = maxStr;
                    IsOpenAdd(_witTran, false);
                }
                break;
            case 2:
                var _agilityTran = transform.Find("agility/add");
                if (UIGameProp.Inst.addNumList[_i] < maxAddNum && !_isClose)
                {
                    _agilityText.text = "提升闪避率、技能冷却";
                    if (roleID == 3)
                    {
                        _agilityText.text += atkStr;
                    }
                    IsOpenAdd(_agilityTran, true);
                }
                else
                {
                    _agilityText.text = maxStr;
                    IsOpenAdd(_agilityTran, false);
                }
                break;
        }
    }

    private void IsOpenAdd(Transform _tran, bool _isOpen)
    {
        string _image = "Bg_upgrade_Plus_open";
        if (!_isOpen)
        {
            _image = "Bg_upgrade_Plus_close";
        }
        // Sprites are loaded from Resources under UI/Other.
        _tran.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Other/" + _image);

    }
    protected override void OnHide()
    {
        NotifierDispense.Detach(UIGameProp.UpgradeEvent.Name, OnPropChange);
        // Resumes the game on hide, although OnShow here does not pause it.
        GameProp.Inst.OnPause(false);
    }

    private void OnPropChange(EventsNotify _notifyEvent)
    {
        var upgradePopWin = _notifyEvent as UIGameProp.UpgradeEvent;
        if (upgradePopWin != null)
        {
            // The budget rises by 3 per level, and the remaining-points label is reset to it.
            addMax = 3 * upgradePopWin.level;
            transform.Find("num").GetComponent<Text>().text = "" + addMax;
        }
    }
    private void Ensure()
    {
        MainGameProp.Inst.CreatAudio("2");
        int _nowAllNum = 0;
        int _roomNum = 0;//各项成长上限下还能加的点数
        for (int i = 0; i < addNumList.Count; i++)
        {
            _nowAllNum += addNumList[i];
            // For example, committed [20,20,18] with pending [0,0,2] gives room 0, so confirming
            // is allowed with only 2 of 6 points spent.
            _roomNum += maxAddNum - UIGameProp.Inst.addNumList[i] - addNumList[i];
        }
        // Confirming is blocked until every point is spent, or until no stat has room left under
        // its cap.
        if (_nowAllNum < addMax && _roomNum > 0)
        {
            UIGameProp.Inst.HintTextMessage("请将剩余点数加完");
            return;
        }

        // Committed totals grow by the pending points before the follower's Upgrade receives the
        // same list.
        for (int i = 0; i < addNumList.Count; i++)
        {
            UIGameProp.Inst.addNumList[i] += addNumList[i];
        }
        InteractionManager.Inst.follow.Upgrade(addNumList);
        //数据打点：玩家加点数据：创建字典
        var dict = new Dictionary<string, object>();
        //1.职业
        dict.Add("职业", RoleReader.Lookup(InteractionManager.Inst.follow.RoleID).name);
        //2.属性
        dict.Add("属性", (InteractionManager.Inst.follow.Power + "," + InteractionManager.Inst.follow.Wit + "," + InteractionManager.Inst.follow.Agility));
        
        // Every event shares one dictionary holding the role name and the post-upgrade stats
        // joined by commas.
        var datadict = new DataEventDict(dict);
        // Sends one event per point: pending [2,0,1] sends StrUpClickTime twice and AgiUpClickTime
        // once.
        for (int i = 0; i < addNumList.Count; i++)
            {
                for (int j = 0; j < addNumList[i]; j++)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                DataManager.Inst.SetData(DataEventEnum.StrUpClickTime, datadict);
                                break;
                            }
                        case 1:
                            {
                                DataManager.Inst.SetData(DataEventEnum.WitUpClickTime, datadict);
                                break;
                            }
                        case 2:
                            {
                                DataManager.Inst.SetData(DataEventEnum.AgiUpClickTime, datadict);
                                break;
                            }
                    }
                }
            }
        // Hides this panel, then opens the skill choice.
        UIManager.Hide<UIGameUpgrade>();
        UIManager.Show<UISkillChoose>();
    }
}
