using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// City panel that levels the talents with talent pieces, each up to its LvMax. Row j under ground
/// is talent j: RoleTalent ID j + 1, DowerList[j] and TalentPiecesList[j].
/// </summary>
public class UI_TalentUpgrade : UIBase
{
    public override UILayer Layer
    {
        get
        {
            return UILayer.Back;
        }
    }
    protected override void OnLoad()
    {
        GetComponent<Button>("CloseBtn").onClick.AddListener(() => {
            UIManager.Hide<UI_TalentUpgrade>();
        });
        int i = 0;
        foreach (Transform child in transform.Find("ground"))
        {
            RoleTalent talent = RoleTalentReader.Lookup(i + 1);
            child.Find("Name").GetComponent<Text>().text = talent.Name;
            child.Find("Image").GetComponent<Image>().sprite = Resources.Load("UI/Talent/" + talent.art, typeof(Sprite)) as Sprite;
            child.Find("Intro").GetComponent<Text>().text = talent.Intro;
            int n = i;
            child.Find("Button").GetComponent<Button>().onClick.AddListener(() => {
                OnClickUpgrade(n);
            });
            i++;
        }
    }
    void RefreshUI()
    {
        int i = 0;
        foreach (Transform child in transform.Find("ground"))
        {
            ChangeSingle(child, i);
            i++;
        }
    }
    void ChangeSingle(Transform _tran, int _index)
    {
        RoleTalent talent = RoleTalentReader.Lookup(_index + 1);
        int level = ReadAndWriteFiles.Inst.DowerList[_index];
        _tran.Find("Level").GetComponent<Text>().text = "等级 " + level + "/" + talent.LvMax;
        // At LvMax there is no next cost to show.
        if (level < talent.LvMax)
        {
            _tran.Find("NumT").GetComponent<Text>().text = "碎片 " + ReadAndWriteFiles.Inst.TalentPiecesList[_index] + "/" + GetLV(talent, level);
        }
        else
        {
            _tran.Find("NumT").GetComponent<Text>().text = "已满级";
        }
    }
    void OnClickUpgrade(int i)
    {
        RoleTalent talent = RoleTalentReader.Lookup(i + 1);
        int level = ReadAndWriteFiles.Inst.DowerList[i];
        if (level >= talent.LvMax)
        {
            UIGameProp.Inst.HintTextMessage("已达到最大等级");
            MainGameProp.Inst.CreatAudio("6", 1);
            return;
        }
        int cost = GetLV(talent, level);
        if (ReadAndWriteFiles.Inst.TalentPiecesList[i] < cost)
        {
            UIGameProp.Inst.HintTextMessage("天赋碎片不足");
            MainGameProp.Inst.CreatAudio("6", 1);
            return;
        }
        ReadAndWriteFiles.Inst.SetTalentPiecesList(-cost, i);
        ReadAndWriteFiles.Inst.SetDowerList(level + 1, i);
        ChangeSingle(transform.Find("ground").GetChild(i), i);
        MainGameProp.Inst.CreatAudio("5", 1);
        UIGameProp.Inst.HintTextMessage("升级成功");
        // UIMain checks the talents again for its upgrade marker.
        NotifierDispense.Notify(UIGameProp.UpdateMessageCityEvent.Name, new UIGameProp.UpdateMessageCityEvent(2));
    }
    /// <summary>
    /// Pieces for the next level: level 0 costs Lv1, up to level 9 costing Lv10, as UIMain reads it.
    /// </summary>
    int GetLV(RoleTalent _talent, int _level)
    {
        float[] costs = { _talent.Lv1, _talent.Lv2, _talent.Lv3, _talent.Lv4, _talent.Lv5, _talent.Lv6, _talent.Lv7, _talent.Lv8, _talent.Lv9, _talent.Lv10 };
        return _level < costs.Length ? (int)costs[_level] : 0;
    }
    protected override void OnShow(object[] paramObjects)
    {
        RefreshUI();
    }

    protected override void OnHide()
    {
        // UIMain shows its buttons again.
        NotifierDispense.Notify(UIGameProp.UpdateMessageCityEvent.Name, new UIGameProp.UpdateMessageCityEvent(1));
    }
}
