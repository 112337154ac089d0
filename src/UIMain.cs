/*
 * Main menu in the city. OnLoad wires the buttons and builds one map tab entry per map name.
 * OnShow refreshes map locks, gold, the selected map, the role preview and the talent marker.
 * While shown, the menu listens for city events whose state picks what to refresh. MapTable and
 * RoleID are 1-based, while MapUnlock, MapAward, DowerList and TalentPiecesList are 0-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMain : UIBase
{
    
    /* 游戏主界面 */
    public override UILayer Layer => UILayer.Normal;
    /// <summary>
    /// Award labels per map, indexed by map number minus one.
    /// </summary>
    string[] mapAward = { "技能上限天赋*1", "500金币", "解锁骑士","3000金币"};
    private UnityEngine.UI.RawImage rawImage;
    /// <summary>
    /// Per instance, so the upload resources are closed only on the first start.
    /// </summary>
    private bool isFirstGame = true;
    private bool isFirstLogin;
    protected override void OnLoad()
    {
        GetComponent<Button>("gameBtu/startGameBtu").onClick.AddListener(ClickStartGame);
        GetComponent<Button>("gameBtu/talentUpgradeBtu").onClick.AddListener(ClickTalentUpgrade);
        GetComponent<Button>("gameBtu/godStrengthenBtu").onClick.AddListener(ClickGodStrengthen);     
        GetComponent<Button>("gameBtu/changeTab/Btu").onClick.AddListener(OnClickChangeTab);
        GetComponent<Button>("gameBtu/SettingBtn").onClick.AddListener(ClickSetting);
        GetComponent<Button>("gameBtu/ChangeRoleBtn").onClick.AddListener(ClickChangeRoleBtn);
        GetComponent<Button>("ChangeTab/closeBtu").onClick.AddListener(()=>
        {
            OnGameOrMap(true);
        });
        rawImage = GetComponent<RawImage>("RoleImg_UIMain");

        var mapAll= PublicFunction.GetEnumToString(MapName.乱蓬蓬);
        for (int i = 0; i < mapAll.Length; i++)
        {
            // j is declared per iteration, so each button's lambda captures its own 1-based map
            // number. Capturing i would give every button the loop's final value.
            var j = i + 1;
            var trans = transform.Find("ChangeTab/ground/"+j);
            trans.Find("Button").GetComponent<Image>().sprite= Resources.Load("UI/Map/"+j, typeof(Sprite)) as Sprite;
            trans.Find("Button/Text").GetComponent<Text>().text = mapAll[i];
            trans.Find("Button").GetComponent<Button>().onClick.AddListener(()=> 
            {
                OnChangeMap(j);
            });
        }
        GetComponent<Button>("moneyBtu").onClick.AddListener(AddMoney);
        // The hint screen is shown with the menu so hint events have a listener.
        UIManager.Show<UIHintMessage>();
        // The marker images on the talent and god buttons appear only when IsFirst is set;
        // starting a game clears them.
        if (ReadAndWriteFiles.Inst.IsFirst)
        {
            IsFirstLogin(isFirstLogin=true);
        }
        else
        {
            IsFirstLogin(isFirstLogin = false);
        }
        GameObject.Find("Gods").transform.Find("body").gameObject.SetActive(false);
    }
    //更新关卡信息
    private void UpdateMapMessage()
    {
        GetComponent<Image>("gameBtu/changeTab/Btu/map").sprite = Resources.Load("UI/Map/"+ ReadAndWriteFiles.Inst.MapTable, typeof(Sprite)) as Sprite;
        // Map 1 reads mapAward[0]. A MapAward entry of 0 means the award is unclaimed and shows
        // the open state.
        GetComponent<Text>("gameBtu/changeTab/award/Text").text = mapAward[ReadAndWriteFiles.Inst.MapTable-1];
        var awardTran = transform.Find("gameBtu/changeTab/award/Text");
        var awardText= GetComponent<Text>("gameBtu/changeTab/award/Text/Text");
        if (ReadAndWriteFiles.Inst.MapAward[ReadAndWriteFiles.Inst.MapTable - 1] ==0)
        {
            OpenOrCloseAward(awardTran, true);
            awardText.text = "通过奖励";
        }
        else
        {
            OpenOrCloseAward(awardTran, false);
            awardText.text = "已解锁";
        }
      
    }

    //更新图标解锁的状态
    private void UpdateMapUnlock(int i)
    {
        var trans = transform.Find("ChangeTab/ground/" + (i + 1));
        var progress = ReadAndWriteFiles.Inst.MapUnlock[i];
        var explainText =trans.Find("explainT").GetComponent<Text>();
        // Negative progress marks a locked map: the text names the map that unlocks it, and the
        // shade covers the entry.
        if (progress < 0)
        {
            string str = "通过乱蓬蓬解锁";
            // Maps 3 and 4 name their own prerequisite; every other locked map names the first
            // map.
            if (i + 1 == 3)
            {
                str = "通过黑呼呼解锁";
            }
            if (i + 1 == 4)
            {
                str = "通过哇呜呜解锁";
            }
            explainText.text = str;
            trans.Find("shade").gameObject.SetActive(true);
        }
        else
        {
            // E.g. progress 45 shows "完成度 45%", while 100 or more shows as cleared.
            if (progress < 100)
            {
                explainText.text = "完成度 "+ progress + "%";
            }
            else
            {
                explainText.text = "已通关";
            }
           
            trans.Find("shade").gameObject.SetActive(false);
        }
        var awardTran = trans.Find("awardBtu");
        awardTran.Find("explainT").GetComponent<Text>().text =mapAward[i];
        // A claimed award (non-zero) replaces the progress text set above.
        if (ReadAndWriteFiles.Inst.MapAward[i] == 0)
        {
            OpenOrCloseAward(awardTran,true);         
        }
        else
        {
            OpenOrCloseAward(awardTran, false);
            explainText.text = "奖励已领取";
        }
    }

    //判断是否第一次登入,打开第一次登入提示
    void IsFirstLogin(bool _isFirst)
    {
        transform.Find("gameBtu/talentUpgradeBtu/Image").gameObject.SetActive(_isFirst);
        transform.Find("gameBtu/godStrengthenBtu/Image").gameObject.SetActive(_isFirst);
    }
    private void ClickStartGame()
    {
        if (isFirstLogin)
        {
            IsFirstLogin(isFirstLogin = false);
        }
        if (isFirstGame)
        {
            isFirstGame = false;
            Main.UploadResource.CloseAll();
        }
        // An entry time is recorded only for maps 1 and 2.
        switch (ReadAndWriteFiles.Inst.MapTable)
        {
            case 1:
                DataManager.Inst.SetData(DataEventEnum.MapFirstEnterTime, null);
                break;
            case 2:
                DataManager.Inst.SetData(DataEventEnum.MapSecondEnterTime, null);
                break;
        }
        // UILoading picks its direction from the scene being left and stores "Game" as the new
        // start scene.
        UIManager.Show<UILoading>("Game");
        MainGameProp.Inst.CreatAudio("3");
        UIManager.Hide<UIMain>();
        
    }
    //打开人物天赋强化
    private void ClickTalentUpgrade()
    {
        UIManager.Show<UI_TalentUpgrade>();
        // Sub-panels hide the main buttons, and a city event with state 1 shows them again.
        transform.Find("gameBtu").gameObject.SetActive(false);
        MainGameProp.Inst.CreatAudio("2");
    }
    //打开广告成就领取界面
    private void AddMoney()
    {
        MainGameProp.Inst.CreatAudio("2");
        
        UIManager.Show<UI_AddMoney>(transform.Find("moneyBtu/Text").gameObject);
        Debug.Log("增加金币");
    }
    //打开神牌强化界面
    private void ClickGodStrengthen()
    {
        UIManager.Show<UI_GodStrengthen>();
        transform.Find("gameBtu").gameObject.SetActive(false);
        MainGameProp.Inst.CreatAudio("2");
    }
    //打开设置界面
    private void ClickSetting()
    {
        MainGameProp.Inst.CreatAudio("2");
        UIManager.Show<UI_CitySetting>();
        Debug.Log("设置");
    }
    //打开换肤面板
    private void ClickChangeRoleBtn()
    {
        MainGameProp.Inst.CreatAudio("2");
        UIManager.Show<UI_ChangeRole>();
    }
    //玩家换新地图
    private void OnChangeMap(int i)
    {
        // i is the 1-based map number; clicks on locked maps (negative progress) are ignored.
        if (ReadAndWriteFiles.Inst.MapUnlock[i-1] < 0)
        {
            return;
        }
        ReadAndWriteFiles.Inst.SetMapTable(i);
        UpdateMapMessage();
        OnGameOrMap(true);
        MainGameProp.Inst.CreatAudio("2");
    }
    //关卡奖励切换
    void OpenOrCloseAward(Transform _tran,bool _isOpen)
    {
        // The open and close children are always set opposite to each other.
        _tran.Find("open").gameObject.SetActive(_isOpen);
        _tran.Find("close").gameObject.SetActive(!_isOpen);
    }
    private void OnCityChange(EventsNotify _event)
    {
        if (_event is UIGameProp.UpdateMessageCityEvent cityEvent)
        {
            // State 0 redraws the role, 1 restores the main buttons, 2 rechecks talents, and 3
            // refreshes maps, talents and role. The gold label is redrawn for every state, even an
            // unlisted one.
            switch (cityEvent.state)
            {
                
                case 0:
                    ShowRole();
                    break;
                case 1:
                    transform.Find("gameBtu").gameObject.SetActive(true);
                    break;
                //解锁新天赋
                case 2:
                    CheckTalent();
                    break; 
                case 3:
                    UpdateMapMessage();
                    for (int i = 0; i < 4; i++)
                    {
                        UpdateMapUnlock(i);
                    }                  
                    CheckTalent();
                    ShowRole();                   
                    break;
            }
            GetComponent<Text>("moneyBtu/Text").text=ReadAndWriteFiles.Inst.Gold+"";
        }
    }
    private void OnClickChangeTab()
    {
        MainGameProp.Inst.CreatAudio("2");
        OnGameOrMap(false);
    }
    protected override void OnFixedUpdate()
    {
        // Test key: in test mode, B calls SetGold with 100000 and redraws the gold label.
        if (Input.GetKeyDown(KeyCode.B)&&GameProp.Inst.isTest)
        {
            ReadAndWriteFiles.Inst.SetGold(100000);
            GetComponent<Text>("moneyBtu/Text").text = ReadAndWriteFiles.Inst.Gold + "";
        }
    }
    protected override void OnShow(params object[] paramObjects)
    {
        //是否解锁
        for (int i = 0; i < 4; i++)
        {
            UpdateMapUnlock(i);
        }
        MainGameProp.Inst.cameras.GetMain();
        // Paired with the Detach in OnHide, so only a shown menu reacts to city events.
        NotifierDispense.Attach(UIGameProp.UpdateMessageCityEvent.Name, OnCityChange);
        ShowRole();
        OnGameOrMap(true);
        GetComponent<Text>("moneyBtu/Text").text = ReadAndWriteFiles.Inst.Gold + "";
        UpdateMapMessage();
       
        CheckTalent();
        MainGameProp.Inst.CreatAudio("1",0);
    }
    void OnGameOrMap(bool _isGame)
    {
        // True shows the main buttons and hides the map tab; false does the reverse.
        transform.Find("gameBtu").gameObject.SetActive(_isGame);
        transform.Find("ChangeTab").gameObject.SetActive(!_isGame);
    }


  

    //展示人物
    void ShowRole()
    {
        var _id = ReadAndWriteFiles.Inst.RoleID;
        // RoleID is 1-based, while the camera index is 0-based.
        MainGameProp.Inst.cameras.ShowRoleID(_id-1, true);
        var cam= MainGameProp.Inst.cameras.GetMain();
        // A new render texture the size of the raw image is made every time this is called; the
        // one made by the call before is released first.
        if (rawImage.texture is RenderTexture oldRt)
        {
            oldRt.Release();
        }
        // The size is the raw image's rect truncated to ints, with a 16-bit depth buffer. The role
        // camera renders into it.
        RenderTexture rt = new RenderTexture((int)rawImage.GetComponent<RectTransform>().rect.size.x, (int)rawImage.GetComponent<RectTransform>().rect.size.y, 16, RenderTextureFormat.Default);
        rawImage.texture = rt;
        cam.targetTexture = rt;
        var roleTr = Main.SceneManager.city.transform.Find("SingleRaw").transform;
        for (int i = 1; i < 5; i++)
        {
            // Only the singleRaw child matching RoleID (1 to 4) stays active; an id outside that
            // range hides all four.
            if (i== _id)
            {
                roleTr.Find("singleRaw" + i).gameObject.SetActive(true);
            }
            else
            {
                roleTr.Find("singleRaw" + i).gameObject.SetActive(false);
            }
        }
    }

    //检测天赋解锁
    private void CheckTalent()
    {
        // Talent ids are 1-based for the lookup, while list slots are 0-based. The marker shows as
        // soon as one talent can afford its next level and is below LvMax, and the loop then
        // stops. Otherwise each pass hides it, and an empty list leaves it unchanged.
        for (int i = 1; i <= ReadAndWriteFiles.Inst.DowerList.Count; i++)
        {
            var j = i-1;
            // E.g. a talent at level 2 compares its pieces with Lv3, so 30 pieces against an Lv3
            // of 25 shows the marker.
            if (ReadAndWriteFiles.Inst.TalentPiecesList[j] >=GetLV( RoleTalentReader.Lookup(i),ReadAndWriteFiles.Inst.DowerList[j]) 
                &&ReadAndWriteFiles.Inst.DowerList[j]< RoleTalentReader.Lookup(i).LvMax)
            {
                transform.Find("gameBtu/talentUpgradeBtu/up").gameObject.SetActive(true);
                return;
            }
            else
            {
                transform.Find("gameBtu/talentUpgradeBtu/up").gameObject.SetActive(false);
            }          
        }
    }

    int GetLV(RoleTalent _role,int _level)
    {
        // Maps the current level to the cost of the next one: level 0 gives Lv1, up to level 9
        // giving Lv10. Any other level costs 0.
        switch (_level)
        {
            case 0:
                return (int)_role.Lv1;
            case 1:
                return (int)_role.Lv2;
            case 2:
                return (int)_role.Lv3;
            case 3:
                return (int)_role.Lv4;
            case 4:
                return (int)_role.Lv5;
            case 5:
                return (int)_role.Lv6;
            case 6:
                return (int)_role.Lv7;
            case 7:
                return (int)_role.Lv8;
            case 8:
                return (int)_role.Lv9;
            case 9:
                return (int)_role.Lv10;
            default:
                return 0;
        }
    }

  

    protected override void OnHide()
    {
        NotifierDispense.Detach(UIGameProp.UpdateMessageCityEvent.Name, OnCityChange);
        // Recycles the audio "1" started in OnShow with CreatAudio("1", 0).
        AudioManager.Inst.Recycle("1",true);
    }
    void OpenCity(bool _isOpen)
    {
        
    }
}
