/*
 * Upgrade screen for three god statues, each with a level stored in ReadAndWriteFiles.GodLevel and
 * capped at 50. A statue's stats come from GodStatueReader at id index * 50 + level, so statue 1
 * at level 7 reads record 57. OnShow hides SingleRaw, renders the city's god model through its own
 * camera and builds the rows. Each row's button spends gold through SetGold and redraws only that
 * row. OnHide restores SingleRaw, hides the model and notifies the city UI with 1.
 */
using DG.Tweening;
using Main;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GodStrengthen : UIBase
{
    /// <summary>
    /// Scene object named SingleRaw, kept inactive while this screen is open.
    /// </summary>
    GameObject singleRaw;

    public override UILayer Layer
    {
        get
        {
            return UILayer.Back;
        }
    }
    protected override void OnLoad()
    {
        GetComponent<Button>("CloseBtn").onClick.AddListener(()=> {
            UIManager.Hide<UI_GodStrengthen>();
        });
        GetComponent<Button>("moneyBtu").onClick.AddListener(AddMoney);
    }
    void RefreshUI()
    {
        List<int> godLevel = ReadAndWriteFiles.Inst.GodLevel;
        int i = 0;

        // Rows are matched to godLevel by sibling order, so godLevel[i] throws if there are more
        // rows than entries.
        foreach (Transform child in transform.Find("Gods/ground"))
        {
            GodStatue gods = GodStatueReader.Lookup(i*50 + godLevel[i]);
            ChangeSingle(gods, child, godLevel[i]);
            int n = i;
            // RefreshUI runs on every OnShow, so old listeners are removed first to keep a single
            // handler per button; n is a per-row copy of i for the lambda.
            child.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
            child.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                UIGameProp.Inst.ClickInterval("OnClickCost");
                OnClickCost(n);
            });
            i++;
        }
    }
    void ChangeSingle(GodStatue _gods, Transform _tran, int _level)
    {
        _tran.Find("Level").GetComponent<Text>().text = "等级 "+ _level;

        _tran.Find("Button/NumT").GetComponent<Text>().text = _gods.LvCost.ToString();
        string str1 = "";
        string str2 = "";
        // The record id picks the stats: up to 50 shows health and attack, up to 100 mana and mana
        // recovery, and above that damage and cooldown reduction as percentages, so 0.05 shows
        // +5%.
        if (_gods.Id <= 50)
        {
            str1 += " <color=#EDECD1>+" + _gods.Hp + "</color>";
            str2 += "<color=#EDECD1>+" + _gods.Atk + "</color>";
        }
        else if(_gods.Id <= 100)
        {
            str1 += "<color=#EDECD1>+" + _gods.Mp + "</color>";
            str2 += "<color=#EDECD1>+" + _gods.MpRecover + "</color>";
        }
        else
        {
            str1 += "<color=#EDECD1>+" + _gods.DamageReduce*100 + "%</color>";
            str2 += "<color=#EDECD1>+" + _gods.CdReduce*100 + "%</color>";
        }
        _tran.Find("add1").GetComponent<Text>().text = str1;
        _tran.Find("add2").GetComponent<Text>().text = str2;
        // Below level 50 the price parts show; at 50 only the max-level text shows.
        if (_level < 50)
        {
            _tran.Find("Button/Text").gameObject.SetActive(true);
            _tran.Find("Button/Image").gameObject.SetActive(true);
            _tran.Find("Button/NumT").gameObject.SetActive(true);
            _tran.Find("Button/LvMaxText").gameObject.SetActive(false);
        }
        else
        {
            _tran.Find("Button/Text").gameObject.SetActive(false);
            _tran.Find("Button/NumT").gameObject.SetActive(false);
            _tran.Find("Button/Image").gameObject.SetActive(false);
            _tran.Find("Button/LvMaxText").gameObject.SetActive(true);
        }
    }
    protected override void OnFixedUpdate()
    {
    }
    void OnClickCost(int i)
    {
        List<int> godLevel = ReadAndWriteFiles.Inst.GodLevel;
        // At level 50 the click plays sound 6 and a max-level hint, then returns before the data
        // event below.
        if (godLevel[i] >= 50)
        {
            UIGameProp.Inst.HintTextMessage("已达到最大等级");
            MainGameProp.Inst.CreatAudio("6", 1);
            return;
        }
        GodStatue gods = GodStatueReader.Lookup(i *50+ godLevel[i]);
        // The price is the current level record's LvCost, passed to SetGold as a negative amount;
        // its bool result decides success.
        if (ReadAndWriteFiles.Inst.SetGold(-(int)gods.LvCost))
        {
            int level = godLevel[i] + 1;
            ReadAndWriteFiles.Inst.SetGodsLevel(level, i);
            // After the new level is saved, the row is redrawn from the next record, so statue 2
            // going to level 4 reads record 104; the row is found by a child named after i.
            gods = GodStatueReader.Lookup(level + i * 50);
            ChangeSingle(gods, transform.Find("Gods/ground/" + i), level);
            GetComponent<Text>("moneyBtu/Text").text = "" + ReadAndWriteFiles.Inst.Gold;
            MainGameProp.Inst.CreatAudio("5", 1);
            UIGameProp.Inst.HintTextMessage("升级成功");
        }
        else
        {
            MainGameProp.Inst.CreatAudio("6", 1);
            UIGameProp.Inst.HintTextMessage("金币不足");
        }
        // The per-statue upgrade event is recorded after both a successful and a failed purchase.
        switch (i)
        {
            case 0://毁灭符文
                DataManager.Inst.SetData(DataEventEnum.DestroyLuneUpgradeTime, null);
                break;
            case 1://奥术符文
                DataManager.Inst.SetData(DataEventEnum.ArcaneLuneUpgradeTime, null);
                break;
            case 2://守卫符文
                DataManager.Inst.SetData(DataEventEnum.GuardLuneUpgradeTime, null);
                break;
        }
    }
   
    void AddMoney()
    {
        MainGameProp.Inst.CreatAudio("2", 1); 
        // Hands UI_AddMoney the gold text object and the close button object.
        UIManager.Show<UI_AddMoney>(new object[] { transform.Find("moneyBtu/Text").gameObject, transform.Find("CloseBtn").gameObject });
        Debug.Log("增加金币");
    }
    protected override void OnShow(object[] paramObjects)
    {
        singleRaw = GameObject.Find("SingleRaw");
        singleRaw.SetActive(false);
        GetComponent<Text>("moneyBtu/Text").text = "" + ReadAndWriteFiles.Inst.Gold;
        // The god model lives in the city scene; its body is turned on and its own camera is
        // rendered into GodBack.
        Transform godTran = Main.SceneManager.city.transform.Find("Gods").transform;
        godTran.transform.Find("body").gameObject.SetActive(true);
        RawImage godImage = transform.Find("Gods/GodBack").GetComponent<RawImage>();
        UIGameProp.Inst.CameraTexture(godImage, godTran.Find("body/camera").GetComponent<Camera>());
        DataManager.Inst.SetData(DataEventEnum.LuneUpgradeTime, null);
        RefreshUI();
    }

    protected override void OnHide()
    {
        singleRaw.SetActive(true);
        Main.SceneManager.city.transform.Find("Gods/body").gameObject.SetActive(false);
        // Event 1 lets city listeners refresh once the screen closes.
        NotifierDispense.Notify(UIGameProp.UpdateMessageCityEvent.Name, new UIGameProp.UpdateMessageCityEvent(1));
    }
}
