using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 游戏主界面（HUD）：摇杆、技能按钮（0 普攻，1..4 技能位）、暂停，血蓝、属性、技能栏、区域的显示，
/// 右上角提示获得的被动技能和当前契约的两项效果。
/// GameProp.StartGame 打开，暂停面板退出或结算时关闭。
/// </summary>
public class UIGame : UIBase
{
    public override UILayer Layer => UILayer.Normal;

    /// <summary>
    /// 拖到离中心这么多像素时力度为 1
    /// </summary>
    const float touchRadius = 100f;

    Transform joystick;
    bool isMoveTouch;                                   //摇杆按下
    Vector2 moveDir;                                    //摇杆方向（单位向量），零为还没拖动
    float moveFx;                                       //摇杆力度 0..1

    List<Transform> slotList = new List<Transform>();   //技能按钮，序号即技能位
    int pressSlot = -1;                                 //按下的技能位
    float pressTime;                                    //按下的时刻（蓄力时间从这里算起）
    bool isCast;                                        //这次按下已经释放

    Transform tips;                                     //右上角提示，第一个子物体是条目模板
    List<GameObject> contractTips = new List<GameObject>(); //当前契约的两条

    protected override void OnLoad()
    {
        joystick = Find("joystick");
        UIPointerListener _joystick = joystick.GetComponent<UIPointerListener>();
        _joystick.onDown = JoystickDown;
        _joystick.onDrag = JoystickDrag;
        _joystick.onUp = JoystickUp;

        foreach (Transform item in Find("skill"))
        {
            // The slot number is the child's order under "skill". Child 0 is the basic attack and
            // children 1..4 are the skill slots.
            int _slot = slotList.Count;
            slotList.Add(item);
            UIPointerListener _listener = item.GetComponent<UIPointerListener>();
            // Each lambda captures its own per-iteration copy of the slot.
            _listener.onDown = (PointerEventData eventData) => SkillDown(_slot);
            _listener.onDrag = (PointerEventData eventData) => SkillDrag(_slot, eventData);
            _listener.onUp = (PointerEventData eventData) => SkillUp(_slot);
        }

        GetComponent<Button>("pauseBtu").onClick.AddListener(() => UIManager.Show<UIGamePause>());
        tips = Find("tips");
    }

    protected override void OnShow(params object[] _paramObjects)
    {
        //新的一局
        UIGameProp.Inst.isFirstEnter = true;
        UIGameProp.Inst.isBornEvent = true;
        UIGameProp.Inst.addNumList = new List<int> { 0, 0, 0 };

        isMoveTouch = false;
        moveDir = Vector2.zero;
        pressSlot = -1;
        // Stops at index 1 so child 0, the tip template, survives.
        for (int i = tips.childCount - 1; i > 0; i--)
        {
            Object.Destroy(tips.GetChild(i).gameObject);
        }
        contractTips.Clear();

        // These subscriptions are paired with the Detach calls in OnHide.
        NotifierDispense.Attach(UIGameProp.UpdateMessageEvent.Name, OnUpdateMessage);
        NotifierDispense.Attach(UIGameProp.SkillIdMessageEvent.Name, OnSkillIdMessage);
        PlayerAI follow = InteractionManager.Inst.follow;
        UpdateHpMp(follow);
        UpdateAttr(follow);
        UpdateSkill(follow);
        UpdateArea();
    }

    protected override void OnHide()
    {
        NotifierDispense.Detach(UIGameProp.UpdateMessageEvent.Name, OnUpdateMessage);
        NotifierDispense.Detach(UIGameProp.SkillIdMessageEvent.Name, OnSkillIdMessage);
        // Stops movement held over from a press, since no up event will arrive after hiding.
        JoystickUp(null);
        pressSlot = -1;
    }

    protected override void OnFixedUpdate()
    {
        PlayerAI follow = InteractionManager.Inst.follow;
        // While the player is missing or dead, no movement or button colouring happens.
        if (follow == null || follow.HP <= 0)
        {
            return;
        }

        //按住摇杆时每帧移动
        if (isMoveTouch && moveDir != Vector2.zero)
        {
            InteractionManager.Inst.ControlRole(moveDir, moveFx);
        }

        //技能按钮颜色；普攻最后算，它选中的目标留给追击，不追击时不换掉施法中技能的目标
        AIBase _target = follow.targetAI;
        // Walked backwards so slot 0 (basic attack) is evaluated last. AtkSkillRange can change
        // targetAI, so the target from before the loop is saved.
        for (int i = slotList.Count - 1; i >= 0; i--)
        {
            int _index = follow.GetIndexWithPos(i);
            viewEnum _view = viewEnum.no;
            if (_index >= 0 && follow.skillList[_index].isCanClick)
            {
                _view = InteractionManager.Inst.AtkSkillRange(follow.skillList[_index], i);
            }
            slotList[i].GetComponent<Image>().color = GetViewColor(_view);
        }
        // The target is restored unless the basic attack is chasing, in which case its pick is
        // kept.
        if (!follow.isSpotting)
        {
            follow.targetAI = _target;
        }
    }

    Color GetViewColor(viewEnum _view)
    {
        switch (_view)
        {
            case viewEnum.canMutually:
                return Color.white;
            case viewEnum.look:
                return new Color(1, 0.92f, 0.016f);
            case viewEnum.canNo:
                return Color.red;
            default:
                // Any other view, including no, is grey.
                return new Color(0.5f, 0.5f, 0.5f);
        }
    }

    #region 摇杆

    void JoystickDown(PointerEventData eventData)
    {
        PlayerAI follow = InteractionManager.Inst.follow;
        if (follow == null || follow.HP <= 0)
        {
            return;
        }
        isMoveTouch = true;
        // Zero means no drag yet, so the first real drag switches to the run animation.
        moveDir = Vector2.zero;
        InteractionManager.Inst.MoveTouch(true);
    }

    void JoystickDrag(PointerEventData eventData)
    {
        if (!isMoveTouch)
        {
            return;
        }
        Vector2 _distance = eventData.position - (Vector2)joystick.position;
        // A drag exactly at the centre has no direction and is ignored.
        if (_distance == Vector2.zero)
        {
            return;
        }
        //开始移动：跑步动作，同时取消普攻的追击
        if (moveDir == Vector2.zero)
        {
            InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run);
        }
        moveDir = _distance.normalized;
        // Strength is capped at 1; for example, a 150 px drag still gives 1.
        moveFx = Mathf.Min(_distance.magnitude / touchRadius, 1);
    }

    void JoystickUp(PointerEventData eventData)
    {
        if (!isMoveTouch)
        {
            return;
        }
        isMoveTouch = false;
        moveDir = Vector2.zero;
        InteractionManager.Inst.MoveTouch(false);
        InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle);
    }

    #endregion

    #region 技能按钮

    /// <summary>
    /// 按下：冷却好了才开始；普攻和不需要瞄准的技能立即释放，其它显示瞄准提示
    /// </summary>
    void SkillDown(int _slot)
    {
        PlayerAI follow = InteractionManager.Inst.follow;
        // Only one skill button can be held at a time.
        if (follow == null || follow.HP <= 0 || pressSlot != -1)
        {
            return;
        }
        int _index = follow.GetIndexWithPos(_slot);
        if (_index < 0 || !follow.skillList[_index].isCanClick)
        {
            return;
        }
        pressSlot = _slot;
        pressTime = Time.time;
        isCast = false;
        // Slot 0, or a skill that starts no aiming, is released on press. Other skills aim until
        // the finger lifts.
        if (_slot == 0 || !InteractionManager.Inst.ControlRoleSkillStart(_slot))
        {
            Release(_slot);
        }
    }

    /// <summary>
    /// 拖动瞄准：方向为按钮中心指向手指，距离按力度取技能范围的比例
    /// </summary>
    void SkillDrag(int _slot, PointerEventData eventData)
    {
        // Once released, further drags of this press no longer aim.
        if (pressSlot != _slot || isCast)
        {
            return;
        }
        PlayerAI follow = InteractionManager.Inst.follow;
        Vector2 _distance = eventData.position - (Vector2)slotList[_slot].position;
        float _range = follow.skillList[follow.GetIndexWithPos(_slot)].range;
        // Worked example: a 50 px drag on a range-6 skill aims 3 units out.
        InteractionManager.Inst.ControlRoleSkill(_distance.normalized, Mathf.Min(_distance.magnitude / touchRadius, 1) * _range, true);
    }

    /// <summary>
    /// 抬起：收起瞄准提示，还没释放的这时释放
    /// </summary>
    void SkillUp(int _slot)
    {
        if (pressSlot != _slot)
        {
            return;
        }
        pressSlot = -1;
        // Slot 0 never started aiming, so there is nothing to end.
        if (_slot != 0)
        {
            InteractionManager.Inst.ControlRoleSkillEnd();
        }
        if (!isCast)
        {
            Release(_slot);
        }
    }

    /// <summary>
    /// 释放技能位上的技能：先为它选目标，目标在范围外（按钮红色）时不释放，需要追击的（普攻）进入追击，技能开始后播放动作
    /// </summary>
    void Release(int _slot)
    {
        // Set before any check, so even a refused release is not retried on lift.
        isCast = true;
        PlayerAI follow = InteractionManager.Inst.follow;
        if (follow == null || follow.HP <= 0)
        {
            return;
        }
        int _index = follow.GetIndexWithPos(_slot);
        SkillBase _skill = follow.skillList[_index];
        // A red button means the target is out of range and nothing is cast.
        if (InteractionManager.Inst.AtkSkillRange(_skill, _slot) == viewEnum.canNo)
        {
            return;
        }
        if (_skill.IsSpotting)
        {
            InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run, true);
        }
        // 持续施法（蓄力）按按住的秒数释放
        _skill.ReleaseSkill(Time.time - pressTime);
        // A state other than no means ReleaseSkill accepted the cast.
        if (_skill.DetectionState())
        {
            InteractionManager.Inst.ControlRoleSkill(_index);
        }
    }

    #endregion

    #region 显示

    void OnUpdateMessage(EventsNotify _notifyEvent)
    {
        UIGameProp.UpdateMessageEvent _message = _notifyEvent as UIGameProp.UpdateMessageEvent;
        PlayerAI follow = InteractionManager.Inst.follow;
        if (_message == null || follow == null)
        {
            return;
        }
        switch (_message.state)
        {
            // State codes: 0 HP/MP, 1 attributes, 2 both, 3 skill bar, 4 direction labels, 5 area.
            case 0:
                UpdateHpMp(follow);
                break;
            case 1:
                UpdateAttr(follow);
                break;
            case 2:
                UpdateHpMp(follow);
                UpdateAttr(follow);
                break;
            case 3:
                UpdateSkill(follow);
                break;
            case 4:
                UpdateDir(follow);
                break;
            case 5:
                UpdateArea();
                break;
        }
    }

    void UpdateHpMp(PlayerAI _follow)
    {
        GetComponent<Image>("hp").fillAmount = _follow.HP / _follow.MaxHp;
        GetComponent<Text>("hp/Text").text = (int)_follow.HP + "/" + _follow.MaxHp;
        GetComponent<Image>("mp").fillAmount = _follow.MP / _follow.MaxMP;
        GetComponent<Text>("mp/Text").text = (int)_follow.MP + "/" + _follow.MaxMP;
    }

    void UpdateAttr(PlayerAI _follow)
    {
        GetComponent<Text>("levelT").text = "LV " + _follow.Level;
        GetComponent<Text>("attr/power").text = _follow.Power.ToString();
        GetComponent<Text>("attr/wit").text = _follow.Wit.ToString();
        GetComponent<Text>("attr/agility").text = _follow.Agility.ToString();
    }

    /// <summary>
    /// 技能栏图标：空位 0，未解锁的位 -1（同 UISkillChoose）
    /// </summary>
    void UpdateSkill(PlayerAI _follow)
    {
        // Starts at 1 because slot 0 is the basic attack and keeps its icon.
        for (int i = 1; i < slotList.Count; i++)
        {
            int _id = _follow.GetId(i);
            string _icon = "0";
            if (_id != -1)
            {
                _icon = RoleSkillReader.Lookup(_id).icon;
            }
            else if (i > ReadAndWriteFiles.Inst.DowerList[0] + 2)
            {
                _icon = "-1";
            }
            slotList[i].Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/SkillIcon/" + _icon);
        }
        UpdateDir(_follow);
    }

    /// <summary>
    /// 左袭、龙牙的方向提示
    /// </summary>
    void UpdateDir(PlayerAI _follow)
    {
        for (int i = 1; i < slotList.Count; i++)
        {
            int _index = _follow.GetIndexWithPos(i);
            SkillBase _skill = _index >= 0 ? _follow.skillList[_index] : null;
            string _dir = "";
            if (_skill is LeftStrike)
            {
                _dir = ((LeftStrike)_skill).Dir ? "左" : "右";
            }
            else if (_skill is DragonTeeth)
            {
                _dir = ((DragonTeeth)_skill).Dir ? "前" : "后";
            }
            slotList[i].Find("dir").GetComponent<Text>().text = _dir;
        }
    }

    /// <summary>
    /// 获得被动技能时加一条技能名；签契约时换上它的两项效果（SpecialEvent）
    /// </summary>
    void OnSkillIdMessage(EventsNotify _notifyEvent)
    {
        UIGameProp.SkillIdMessageEvent _message = _notifyEvent as UIGameProp.SkillIdMessageEvent;
        // A passive skill adds a tip that stays. A contract replaces only its own two tips.
        if (_message.tips == ClickTips.passiveSkill)
        {
            AddTip(RoleSkillReader.Lookup(_message.id).functions);
            return;
        }
        foreach (GameObject item in contractTips)
        {
            Object.Destroy(item);
        }
        contractTips.Clear();
        contractTips.Add(AddTip(SpecialEventReader.Lookup(_message.eventA).descrip));
        contractTips.Add(AddTip(SpecialEventReader.Lookup(_message.eventB).descrip));
    }

    GameObject AddTip(string _text)
    {
        // Child 0 is an inactive template; each clone is activated.
        GameObject _tip = Object.Instantiate(tips.GetChild(0).gameObject, tips);
        _tip.SetActive(true);
        _tip.GetComponent<Text>().text = _text;
        return _tip;
    }

    void UpdateArea()
    {
        string[] mapName = PublicFunction.GetEnumToString(MapName.乱蓬蓬);
        // MapTable is 1-based against the enum name list.
        GetComponent<Text>("areaT").text = mapName[ReadAndWriteFiles.Inst.MapTable - 1] + " 区域" + MapManager.Inst.Area;
    }

    #endregion
}
