/*
 * Shows the end-of-battle result panel with its gold and talent rewards. On a win it records map
 * progress and can grant a one-time map reward. OnShow picks win or loss by whether any parameter
 * was passed. OpenHint must run before the reward branch because it sets isWin and isEnd and
 * writes the current map's progress. The confirm button, or an automatic call when a loss earned
 * nothing, collects the reward pool and then either opens UIGameMapUnlock after a new map was
 * unlocked or exits to the City scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 游戏结束
/// </summary>
public class UIGameAreaOver : UIBase
{
    /// <summary>
    /// 金币
    /// </summary>
    Transform gold;

    /// <summary>
    /// 看谁过的关，一个奖励给后期地图的解锁奖励
    /// </summary>
    bool isWin = false;
    /// <summary>
    /// 过的那个地图
    /// </summary>
    bool isUnlockMap = false;
    /// <summary>
    /// 全部通关
    /// </summary>
    bool isEnd = false;
    //天赋升级面板清空
    List<GameObject> talentUpgradeList = new List<GameObject>();
    public override UILayer Layer { get { return UILayer.Back; } }//层级，必要内容
    protected override void OnLoad()//初始化函数，在这个函数里面加载控件和元件
    {
        // Every child except the one named gold is a talent slot; each slot's body starts hidden
        // and is enabled only by GetAwardTalent when a talent fills it.
        Transform items = Find("ScrollView/Viewport/Content");
        foreach (Transform item in items)
        {
            if (item.name == "gold")
            {
                gold = item;
            }
            else
            {
                talentUpgradeList.Add(item.gameObject);
                item.Find("body").gameObject.SetActive(false);
            }
        }
       GetComponent<Button>("awardBtu").onClick.AddListener(AwardEnsure);
    }

    protected override void OnShow(params object[] paramObjects)//每次显示这个面板时调用的函数
    {
        GameProp.Inst.isUpdate = false;
        // Any parameter at all, whatever its value, selects the win layout; an empty call selects
        // the loss layout.
        if (paramObjects.Length != 0)
        {
            OpenHint(true);
        }
        else
        {
            OpenHint(false);
        }
        //金币的显示数字
        int areaGolds = GameProp.Inst.DropGoldAdd();//区域加成

        // Example: 120 base gold with an area bonus of 30 shows 120 followed by a yellow (+30).
        if (areaGolds > 0)
        {
            gold.Find("body/num").GetComponent<Text>().text = GameProp.Inst.AwardList[0] +
                 "<color=#FFFE09>(+" + areaGolds + ")</color>";
        }
        else
        {
            gold.Find("body/num").GetComponent<Text>().text = GameProp.Inst.AwardList[0] + "";
        }

        Dictionary<string, int> talentReward = GameProp.Inst.AwardTalentPool;
        int talentNum = 0;//天赋数量
        //天赋显示一行4个
        foreach (KeyValuePair<string, int> item in talentReward)//数量不要超过12个
        {
            // Only twelve slots, indexes 0 to 11, are filled; any later entry is logged and left
            // off the display.
            if (talentNum > 11)
            {
                Debug.LogError("天赋超标");
                break;
            }
            Transform items;
            items = GetAwardTalent(talentNum);
            string icon = RoleTalentReader.Lookup(int.Parse(item.Key)).art;//取值icon
            items.Find("body/Icon").GetComponent<Image>().sprite = Resources.Load("UI/Talent/" + icon, typeof(Sprite)) as Sprite;
            items.Find("body/num").GetComponent<Text>().text = item.Value + "";

            talentNum++;
        }

        if (isWin)//过关额外奖励
        {
            MainGameProp.Inst.CreatAudio("9");
            int nextMapTable = ReadAndWriteFiles.Inst.MapTable;
            // MapTable is one-based for the current map, so MapUnlock[MapTable] is the next map's
            // entry. With MapTable 2, index 2 is checked, and if it is still -1 the reward for map
            // 2 is granted and the entry is set to 0.
            if (nextMapTable < 4 && ReadAndWriteFiles.Inst.MapUnlock[nextMapTable] == -1)//-1代表没有解锁，要解锁就是第几张图加1
            {
                Debug.LogError("解锁新地图并自动获得该图的奖励");
                AwardMap(nextMapTable);
                ReadAndWriteFiles.Inst.SetMapUnlock(nextMapTable, 0);
                Find("win/award").gameObject.SetActive(isUnlockMap = true);
            }
            else
            {
                // OpenHint sets isEnd only when map 4 is cleared while its stored progress is not
                // yet 100, so this reward goes only to that first clear.
                if (isEnd)
                {
                    AwardMap(nextMapTable);
                    Find("win/award").gameObject.SetActive(true);
                }
                else
                {
                    Find("win/award").gameObject.SetActive(false);
                }
               
            }

        }
        else
        {
            // A loss with no talents and no gold skips the panel and confirms at once.
            if (talentReward.Count == 0 && GameProp.Inst.AwardList[0] == 0)
            {
                AwardEnsure();
            }
                
        }
       

    }

    /// <summary>
    /// Slots are found by child name, so the content children must be named 0 to 11 for index _i to
    /// resolve.
    /// </summary>
    Transform GetAwardTalent(int _i)
    {
        GameObject item = transform.Find("ScrollView/Viewport/Content/" + _i).gameObject;
        item.transform.Find("body").gameObject.SetActive(true);
        return item.transform;
    }

    /// <summary>
    /// 面板显示
    /// </summary>
    /// <param name="_isWin">看是失败还是胜利</param>
    void OpenHint(bool _isWin)
    {
        Find("win").gameObject.SetActive(_isWin);
        Find("over").gameObject.SetActive(!_isWin);
       
        isWin = _isWin;
        int _mapProcess;
        if (!_isWin)
        {
            _mapProcess = MapManager.Inst.WaveProcess;

            // Stored progress for the current map only rises: a stored 40 with a wave progress of
            // 60 saves 60, while 30 leaves 40.
            if (_mapProcess > ReadAndWriteFiles.Inst.MapUnlock[ReadAndWriteFiles.Inst.MapTable - 1])//战斗到下一波刷新那一刻计算并储存
            {
                ReadAndWriteFiles.Inst.SetMapUnlock(ReadAndWriteFiles.Inst.MapTable - 1, _mapProcess);
            }
            GetComponent<Text>("over/numT").text = "攻略进度：" + MapManager.Inst.WaveProcess + "%";
        }
        else
        {
            int _mapTable = ReadAndWriteFiles.Inst.MapTable;
            isEnd = false;
            // This check runs before the 100 is written below, so isEnd is true only if map 4 was
            // not already at 100.
            if(_mapTable == 4 && ReadAndWriteFiles.Inst.MapUnlock[3] != 100)
            {
                isEnd = true;
            }
            ReadAndWriteFiles.Inst.SetMapUnlock(_mapTable - 1, 100);
        }
    }

    /// <summary>
    /// Grants the reward for map i, the one-based map just cleared. Map 1 gives a talent piece, map
    /// 2 gives 500 gold, map 3 unlocks role 2, and any other value gives 3000 gold. It also moves
    /// MapTable to i + 1 and writes the reward text into the win panel.
    /// </summary>
    void AwardMap(int i)
    {
        int num = i - 1;
        Debug.LogError("地图奖励" + num);
        ReadAndWriteFiles.Inst.SetMapAward(num);//地图奖励数据
        ReadAndWriteFiles.Inst.SetMapTable(i + 1);//解锁地图
        string awardS = "";
        if (num == 0)
        {
            ReadAndWriteFiles.Inst.SetTalentPiecesList(1,0);
            awardS += "技能上限天赋*1";
        }
        else if (num == 1)
        {
            ReadAndWriteFiles.Inst.SetGold(500);
            awardS += "500金币";
        }
        else if (num == 2)
        {
            ReadAndWriteFiles.Inst.SetRoleUnlock(2);
            awardS += "骑士";
        }
        else
        {
            ReadAndWriteFiles.Inst.SetGold(3000);
            awardS += "3000金币";
        }


        Find("win/award/num").GetComponent<Text>().text = awardS;

    }

    protected override void OnHide()//面板隐藏时调用的函数
    {
        GameProp.Inst.isUpdate = true;
        // Hides each slot body so the next OnShow starts with no leftover talents.
        foreach (GameObject item in talentUpgradeList)
        {
            item.transform.Find("body").gameObject.SetActive(false);
        }
    }


    void AwardEnsure()
    {
        GameProp.Inst.isUpdate = true;
        Debug.Log("获得奖励");
        GameProp.Inst.GetAwardPool();

        UIManager.Hide<UIGame>();
        MainGameProp.Inst.CreatAudio("2");
        // The unlock panel takes over the exit to the City scene, so the flag is reset before
        // handing off.
        if (isUnlockMap)//特殊：此部分无视竞技场等规则
        {
            UIManager.Show<UIGameMapUnlock>();
            isUnlockMap = false;
            UIManager.Hide<UIGameAreaOver>();
            return;
        }
        GameProp.Inst.ExitGame();
        UIManager.Show<UILoading>("City");
        UIManager.Hide<UIGameAreaOver>();


    }
}
