/*
 * Reward popup shown after a new map is unlocked; it shows the map image and a reward text picked
 * by the current MapTable, and its button exits the battle to the City scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏过关，解锁地图
/// </summary>
public class UIGameMapUnlock : UIBase
{
    
    public override UILayer Layer { get { return UILayer.Message; } }//层级，必要内容
    protected override void OnLoad()//初始化函数，在这个函数里面加载控件和元件
    {
        GetComponent<Button>("Button").onClick.AddListener(AwardEnsure);
    }

    protected override void OnShow(params object[] paramObjects)//每次显示这个面板时调用的函数
    {

        //地图显示
        int _mapNum = ReadAndWriteFiles.Inst.MapTable;
        // Clamped to 4 so the image path and the four-entry text array stay in range.
        if (_mapNum >= 4)
        {
            _mapNum = 4;//防报错
        }
        GetComponent<Image>("Image").sprite = Resources.Load<Sprite>("UI/Map/" + _mapNum);

        //奖励显示
        string[] item = new string[4] { "技能上限天赋*1", "500金币", "解锁骑士", "3000金币" };
        // The index is MapTable - 1, so MapTable 3 shows the third entry.
        GetComponent<Text>("Text").text = item[_mapNum - 1];
    }

    protected override void OnHide()//面板隐藏时调用的函数
    {
        
    }

    /// <summary>
    /// 确认奖励
    /// </summary>
    void AwardEnsure()
    {
        GameProp.Inst.ExitGame();
        UIManager.Show<UILoading>("City");
        UIManager.Hide<UIGameMapUnlock>();
    }
}
