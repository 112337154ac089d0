/*
 * Shows a briefing at the start of a battle: the map name, the current area and a track of area
 * spots, and it records the area progress reached. OnShow fills the texts and spot sprites from
 * MapTable and MapManager's Area, saves progress through StoragePlan, then slides the message
 * panel in and hides itself three seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 游戏介绍和提示面板，首次调用一次确认地图等信息
/// </summary>
public class UIGameHint : UIBase
{
    List<Image> areaImageList = new List<Image>();//区域List

    public override UILayer Layer { get { return UILayer.Back; } }//层级，必要内容
    protected override void OnLoad()//初始化函数，在这个函数里面加载控件和元件
    {
        Transform area = transform.Find("land/area");
        foreach (Transform item in area)
        {
            areaImageList.Add(item.GetComponent<Image>());
        }

    }

    protected override void OnShow(params object[] paramObjects)//每次显示这个面板时调用的函数
    {
        UIGameProp.Inst.UpdateMessage(5);
        int _mapNum = ReadAndWriteFiles.Inst.MapTable;

        string[] mapName = PublicFunction.GetEnumToString(MapName.乱蓬蓬);
        // MapTable is one-based, so it indexes the enum name list at MapTable - 1.
        transform.Find("message/nameT").GetComponent<Text>().text = mapName[_mapNum - 1];

        int _areaNum = MapManager.Inst.Area;
        transform.Find("message/areaT").GetComponent<Text>().text = "区域" + _areaNum;

        for (int i = 0; i < areaImageList.Count; i++)
        {
            int index = i + 1;
            // The first four spots change sprite by their state. Example with area 3: spots 1 and
            // 2 load suffix 2, spot 3 loads suffix 1 and spot 4 loads suffix 0.
            if (index < 5)
            {
                string path = "UI/Other/image_Core gameplay_spot_";

                if (index < _areaNum)
                {
                    path += 2;//已经打过的关卡
                }
                else if (index == _areaNum)
                {
                    path += 1;//当前可以选择打的
                }
                else
                {
                    path += 0;//还没有打的
                }
                areaImageList[i].sprite = Resources.Load<Sprite>(path);
            }
            else//第5个判断
            {
                // Images from the fifth on only toggle their close child, which is removed once
                // area 5 is reached.
                if (_areaNum == 5)//关卡全打完
                {
                    areaImageList[i].transform.Find("close").gameObject.SetActive(false);
                }
                else
                {
                    areaImageList[i].transform.Find("close").gameObject.SetActive(true);
                }
            }
        }

        StoragePlan(_mapNum, _areaNum);//储存下进度

        RectTransform _tran = transform.Find("message").transform as RectTransform;
        _tran.position = new Vector2(-Screen.width / 2, 0);
        Sequence sequence = DOTween.Sequence();
        // The slide is started from a callback, so the three-second interval counts from its
        // start, not from its end.
        sequence.AppendCallback(() => {
            _tran.DOMove(new Vector2(0, 0), 0.5f).SetEase(DG.Tweening.Ease.OutQuad);
        });
        sequence.AppendInterval(3f);
        sequence.AppendCallback(() => {
            UIManager.Hide<UIGameHint>();
        });
    }
    /// <summary>
    /// 战斗储存下进度,进度是完成当前就记录下
    /// </summary>
    void StoragePlan(int _mapNum, int _areaNum)
    {
        int number = ReadAndWriteFiles.Inst.MapUnlock[_mapNum-1];
        // Each earlier area counts as 20 percent, so area 3 gives 40; the stored value is only
        // ever raised.
        int _mapProcess = (_areaNum -1) * 20;
        if (number < _mapProcess)//战斗到"下一场"战斗刷新那一刻计算
        {
            ReadAndWriteFiles.Inst.SetMapUnlock(_mapNum-1, _mapProcess);
        }
    }

    protected override void OnHide()//面板隐藏时调用的函数
    {
       
    }


}
