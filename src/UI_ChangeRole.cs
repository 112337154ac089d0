/*
 * Drives a role-selection screen with two views: a grid of roles and a detail tab for a single
 * role. OnShow finds the scene's SingleRaw object and reads the gold count, and the handlers after
 * it depend on that reference until OnHide clears it. Picking a role from the grid or stepping
 * with the arrow buttons goes through OnClickRoleIntro, which swaps the preview animations, fills
 * the stat texts from RoleReader and shows the unlock or buy panel. OpenOrCloseRole switches the
 * 3D preview objects and sends the main camera to one of the two raw images. Choosing a role saves
 * its id through ReadAndWriteFiles and hides the screen.
 */
using DG.Tweening;
using Main;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChangeRole : UIBase
{
    /// <summary>
    /// 1-based id of the role shown in the detail tab, kept between 1 and 4 by the arrow buttons;
    /// it also picks which singleRaw child's animator is reset on the next switch.
    /// </summary>
    int choiceBtuNum = 1;
    Transform roleTab;
    RawImage rawImage;
    RawImage roleRawImage;
    /// <summary>
    /// Transform of the scene object named SingleRaw, holding Land and singleRaw1 to singleRaw4; it
    /// is found in OnShow and set to null in OnHide.
    /// </summary>
    Transform singleRaw;
    Text moneyT;

    public override UILayer Layer
    {
        get
        {
            return UILayer.Back;
        }
    }
    protected override void OnLoad()
    {
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        roleRawImage = transform.Find("RoleIntroTab/RawImage").GetComponent<RawImage>();
        roleTab = GetComponent<Transform>("allRole/RoleTab");

        // Row i of RoleTab maps to role id i + 1. The for-loop variable is shared across
        // iterations, so n is copied each time to give every lambda its own id.
        for (int i = 0; i < roleTab.childCount; i++)
        {
            Transform child = roleTab.GetChild(i);
            int n = i + 1;
            child.Find("RoleText").GetComponent<Text>().text = RoleReader.Lookup(i + 1).name;
            child.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                OnClickRoleIntro(n, true);
            });
        }
        GetComponent<Button>("allRole/changeRoleCloseBtn").onClick.AddListener(OnClickCloseBtn);
        GetComponent<Button>("RoleIntroTab/RoleIntroTabCloseBtn").onClick.AddListener(OnClickIntroTabCloseBtn);
        GetComponent<Button>("RoleIntroTab/leftBtu").onClick.AddListener(() => {
            IsLeftOrRight(true);
        });
        GetComponent<Button>("RoleIntroTab/rightBtu").onClick.AddListener(() => {
            IsLeftOrRight(false);
        });
        GetComponent<Button>("RoleIntroTab/condition/unlock/RoleChooseBtn").onClick.AddListener(OnClickIntroTabChooseBtn);
        GetComponent<Button>("RoleIntroTab/condition/buy/buyBtn").onClick.AddListener(BuyRole);
        GetComponent<Button>("RoleIntroTab/moneyBtu").onClick.AddListener(AddMoney);
        moneyT = GetComponent<Text>("RoleIntroTab/moneyBtu/Text");
    }

    void OnClickCloseBtn()
    {
        Main.UIManager.Hide<UI_ChangeRole>();
    }
    void AddMoney()
    {
        // Hands UI_AddMoney the gold text object and the detail tab's close button object.
        UIManager.Show<UI_AddMoney>(new object[] { transform.Find("RoleIntroTab/moneyBtu/Text").gameObject, transform.Find("RoleIntroTab/RoleIntroTabCloseBtn").gameObject});
        Debug.Log("添加金币");
    }
    /// <summary>
    /// True shows the grid and hides the detail tab, false does the reverse, so exactly one of the
    /// two is active after a call.
    /// </summary>
    void OpenAllRole(bool _isOpen)
    {
        Find("allRole").gameObject.SetActive(_isOpen);
        Find("RoleIntroTab").gameObject.SetActive(!_isOpen);

    }
    /// <summary>
    /// _isTab is true only for clicks from the grid, so arrow navigation leaves the visible view as
    /// it is.
    /// </summary>
    void OnClickRoleIntro(int i, bool _isTab = false)
    {
        if (_isTab)
        {
            OpenAllRole(false);
        }
        // The old role's animator is reset to state 0 before choiceBtuNum is overwritten; with the
        // order swapped, the old preview would keep state -1.
        singleRaw.Find("singleRaw" + choiceBtuNum + "/player").GetComponent<Animator>().SetInteger("state", 0);
        choiceBtuNum = i;
        singleRaw.Find("singleRaw" + i + "/player").GetComponent<Animator>().SetInteger("state", -1);
        OpenOrCloseRole(i);
        // Camera role ids are offset by 7, so role 1 maps to 8 and role 4 maps to 11.
        MainGameProp.Inst.cameras.ShowRoleID(i + 7, false);
        Role role = RoleReader.Lookup(i);
        transform.Find("RoleIntroTab/Name").GetComponent<Text>().text = role.name;
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Hp").GetComponent<Text>().text = "生命量：<color=#F8F99D>" + role.hp + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Mp").GetComponent<Text>().text = "魔法值：<color=#F8F99D>" + role.mp + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Str").GetComponent<Text>().text = "力量：<color=#F8F99D>" + role.strength + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Agi").GetComponent<Text>().text = "敏捷：<color=#F8F99D>" + role.agility + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Wit").GetComponent<Text>().text = "智力：<color=#F8F99D>" + role.wit + "</color>";
        // The attack range comes from the basic skill looked up by the role's atkFx, not from the
        // role record.
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_AtkRange").GetComponent<Text>().text = "攻击距离：<color=#F8F99D>" + BasicsSkillReader.Lookup(role.atkFx).range + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_MainAttr").GetComponent<Text>().text = "主属性：<color=#F8F99D>" + role.mainAttr + "</color>";
        transform.Find("RoleIntroTab/RoleAttr/RoleIntro_Intro").GetComponent<Text>().text = "介绍：" + role.introduce;

        // Role 1 hides the left arrow and role 4 hides the right one, matching the bounds checked
        // in IsLeftOrRight.
        if (choiceBtuNum == 1)
        {
            OpenLeftRight(false, true);
        }
        else if (choiceBtuNum == 4)
        {
            OpenLeftRight(true, false);
        }
        else
        {
            OpenLeftRight(true, true);
        }

        // An unlocked role shows condition child 0, and a locked role i shows child 5 - i: role 4
        // gets 1 (buy), role 3 gets 2 and role 2 gets 3.
        if (IsUnlock(i))
        {
            OpenCondition(0);
        }
        else
        {
            OpenCondition(5 - i);
        }
    }
    /// <summary>
    /// Linear scan of the saved unlock list; an empty list gives false.
    /// </summary>
    bool IsUnlock(int _num)
    {
        foreach (int j in ReadAndWriteFiles.Inst.RoleUnlock)
        {
            if (j == _num)
            {
                return true;
            }
        }
        return false;
    }
    void OpenLeftRight(bool _left, bool _right)
    {
        Find("RoleIntroTab/leftBtu").gameObject.SetActive(_left);
        Find("RoleIntroTab/rightBtu").gameObject.SetActive(_right);
    }

    /// <summary>
    /// Returns to the grid: OpenOrCloseRole(0) turns all four previews back on and points the main
    /// camera at the grid image, then the current preview's animator goes back to state 0.
    /// </summary>
    void OnClickIntroTabCloseBtn()
    {
        OpenAllRole(true);
        OpenOrCloseRole(0);
        MainGameProp.Inst.cameras.ShowRoleID(12, false);
        singleRaw.Find("singleRaw" + choiceBtuNum + "/player").GetComponent<Animator>().SetInteger("state", 0);
    }
    /// <summary>
    /// Closing the detail view first resets the previews and the animator before the chosen id is
    /// saved and the screen is hidden.
    /// </summary>
    void OnClickIntroTabChooseBtn()
    {
        Debug.Log("role:" + choiceBtuNum);
        OnClickIntroTabCloseBtn();
        ReadAndWriteFiles.Inst.SetRoleID(choiceBtuNum);
        MainGameProp.Inst.CreatAudio("2", 1);
        UIManager.Hide<UI_ChangeRole>();
    }

    protected override void OnFixedUpdate()
    {
    }
    /// <summary>
    /// Charges role 4's unlockNum and unlocks role 4; only role 4 reaches the buy panel, since
    /// OpenCondition gets 5 - i. SetGold's bool result decides success, and the gold text is
    /// refreshed only when it is true.
    /// </summary>
    void BuyRole()
    {
        Debug.Log("够买人物");
        if (ReadAndWriteFiles.Inst.SetGold(-RoleReader.Lookup(4).unlockNum))
        {
            UIGameProp.Inst.HintTextMessage("恭喜获得 黑魔法师");
            ReadAndWriteFiles.Inst.SetRoleUnlock(4);
            OpenCondition(0);
            moneyT.text = "" + ReadAndWriteFiles.Inst.Gold;
        }
        else
        {
            UIGameProp.Inst.HintTextMessage("金币不足");
        }
    }
    protected override void OnShow(object[] paramObjects)
    {
        // This has to run before any handler that uses singleRaw. The screen then opens on the
        // grid with every preview active.
        singleRaw = GameObject.Find("SingleRaw").transform;
        moneyT.text = "" + ReadAndWriteFiles.Inst.Gold;
        MainGameProp.Inst.cameras.ShowRoleID(12, false);
        OpenOrCloseRole(0);
        OpenAllRole(true);
    }
    /// <summary>
    /// Activates condition child _num by sibling order and hides the others; _num 3 also activates
    /// child 2. For example, _num 1 shows only the buy child. With 0 the method returns after
    /// toggling, since an unlocked role needs no text.
    /// </summary>
    void OpenCondition(int _num)
    {
        int i = 0;
        foreach (Transform child in Find("RoleIntroTab/condition"))
        {
            if (i == _num || (i == 2 && _num == 3))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            i++;
        }
        if (_num == 0)
        {
            return;
        }
        string conditionUnlock = RoleReader.Lookup(choiceBtuNum).unlock;
        if (_num == 1)
        {
            // Case 1 shows the price; the other cases show the role's unlock description instead.
            GetComponent<Text>("RoleIntroTab/condition/buy/num").text = "" + RoleReader.Lookup(choiceBtuNum).unlockNum;
        }
        else if (_num == 2)
        {
            // Index 2 adds a progress count out of 3 from DayToFirst.
            GetComponent<Text>("RoleIntroTab/condition/condition/T").text = conditionUnlock + "(" + ReadAndWriteFiles.Inst.DayToFirst + "/3)";
        }
        else
        {
            // Case 3 and any higher value show the description without a progress count.
            GetComponent<Text>("RoleIntroTab/condition/condition/T").text = conditionUnlock;
        }
    }

    protected override void OnHide()
    {
        // Id 5 turns Land on and all four previews off. The event with 0 lets city listeners
        // refresh, and singleRaw is cleared so the next OnShow looks it up again.
        OpenOrCloseRole(5);
        NotifierDispense.Notify(UIGameProp.UpdateMessageCityEvent.Name, new UIGameProp.UpdateMessageCityEvent(0));
        singleRaw = null;
    }

    /// <summary>
    /// Steps one role within 1..4; at a bound the click does nothing.
    /// </summary>
    void IsLeftOrRight(bool _isLeft)
    {
        if (_isLeft)
        {
            if (choiceBtuNum > 1)
            {
                OnClickRoleIntro(choiceBtuNum - 1);
            }
        }
        else
        {
            if (choiceBtuNum < 4)
            {
                OnClickRoleIntro(choiceBtuNum + 1);
            }
        }
    }
    /// <summary>
    /// 0 turns Land and all previews on and renders the main camera into the grid image. 1 to 4
    /// turns Land off and renders the camera into the detail image, leaving the previews as they
    /// are. 5 or more turns Land on and the previews off without changing the camera target.
    /// </summary>
    void OpenOrCloseRole(int _id)
    {
        GameObject singlePlayer = singleRaw.Find("Land").gameObject;
        if (_id == 0)
        {
            singlePlayer.SetActive(true);
            UIGameProp.Inst.CameraTexture(rawImage, MainGameProp.Inst.cameras.GetMain());
            for (int i = 1; i < 5; i++)
            {
                singleRaw.Find("singleRaw" + i).gameObject.SetActive(true);
            }
        }
        else
        {
            if (_id < 5)
            {
                singlePlayer.SetActive(false);
                UIGameProp.Inst.CameraTexture(roleRawImage, MainGameProp.Inst.cameras.GetMain());
            }
            else
            {
                singlePlayer.SetActive(true);
                for (int i = 1; i < 5; i++)
                {
                    singleRaw.Find("singleRaw" + i).gameObject.SetActive(false);
                }
            }

        }

    }
}
