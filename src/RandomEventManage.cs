/*
 * Places pooled objects under the map root: one weighted random event per area, and a reward box
 * where a challenge boss dies. It opens UIGameRandom when the player comes within reach of one.
 * ChangeMap sets up an area. Update is meant to run while follow.isRandom is set; AddObj sets that
 * flag, and Update clears it once no objects remain. isClick and GameProp.isRan report whether
 * this area's event is still waiting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 随机事件管理：每个区域按权重摆出一个事件，挑战首领死后留下宝箱；角色走到跟前时打开 UIGameRandom。
/// </summary>
public class RandomEventManage
{
    public static RandomEventManage Inst { get { return Singleton<RandomEventManage>.Inst; } }

    /// <summary>
    /// [0]：本区域的事件已被触发（朝向提示不再转向它）
    /// </summary>
    public bool[] isClick = new bool[1];

    /// <summary>
    /// 本区域事件的位置（朝向提示指向这里）
    /// </summary>
    public Vector3 showVe3;

    //地图上的随机物（物体放在地图下，地图拆除时随之销毁）
    List<RandomObj> randomObjs = new List<RandomObj>();

    //角色走到多近算到达
    const float reachDis = 1.5f;

    /// <summary>
    /// 进入区域：收回上个区域剩下的随机物，按 ran 权重从本区域的事件（RandomEvent.area 含当前区域）里抽一个，摆在一个刷怪点
    /// </summary>
    public void ChangeMap()
    {
        foreach (RandomObj item in randomObjs)
        {
            if (item.rObj != null)
            {
                ObjectPool.GetInstance().RecycleObj(item.rObj);
            }
        }
        randomObjs.Clear();

        List<RandomEvent> _events = new List<RandomEvent>();
        float _max = 0;
        for (int i = 1; i <= RandomEventReader.dataCount; i++)
        {
            RandomEvent _event = RandomEventReader.Lookup(i);
            if (_event != null && PublicFunction.SplitStringToInt(_event.area).Contains(MapManager.Inst.Area))
            {
                _events.Add(_event);
                _max += _event.ran;
            }
        }

        float _random = Random.Range(0f, _max);
        float _sum = 0;
        // This is a weighted pick. With weights 2, 3 and 5 the roll falls in 0 to 10, and a roll
        // of 4.2 passes 2, then falls below 5, so the second event is chosen. With no matching
        // events nothing is placed.
        foreach (RandomEvent item in _events)
        {
            _sum += item.ran;
            if (_random < _sum)
            {
                // The integer Random.Range excludes 4, so the point is one of point0 to point3.
                showVe3 = MapManager.Inst.mapCreat.GetPoint(Random.Range(0, 4));
                AddObj(item.demoID, showVe3, RandomType.randomEvent, item);
                break;
            }
        }
        isClick[0] = randomObjs.Count == 0;
        GameProp.Inst.isRan = !isClick[0];
    }

    /// <summary>
    /// 每帧（角色 isRandom 时由角色驱动）：走到随机物跟前，事件打开模式0，宝箱打开模式1
    /// </summary>
    public void Update(Vector3 _pos)
    {
        // Objects destroyed along with the old map drop out here.
        randomObjs.RemoveAll(item => item.rObj == null);
        foreach (RandomObj item in randomObjs)
        {
            Vector3 _dis = item.getPosR - _pos;
            _dis.y = 0;
            if (_dis.magnitude > reachDis)
            {
                continue;
            }
            // Removing inside the foreach works only because the loop breaks right after, so at
            // most one object triggers per frame.
            randomObjs.Remove(item);
            ObjectPool.GetInstance().RecycleObj(item.rObj);
            if (item.randomType == RandomType.randomEvent)
            {
                isClick[0] = true;
                GameProp.Inst.isRan = false;
                UIManager.Show<UIGameRandom>(0, item.re);
            }
            else
            {
                UIManager.Show<UIGameRandom>(1);
            }
            break;
        }
        InteractionManager.Inst.follow.isRandom = randomObjs.Count > 0;
    }

    /// <summary>
    /// 挑战首领（isDropChallenge）死亡：在它倒下的地方留下宝箱
    /// </summary>
    public void ChallengeBorn(Transform _tran)
    {
        AddObj("AwardBox", _tran.position, RandomType.treasureBox, null);
    }

    void AddObj(string _name, Vector3 _pos, RandomType _type, RandomEvent _event)
    {
        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), _name);
        // Parenting under the root object named Map makes tearing down the map destroy these
        // objects, so such an object must exist at this point.
        obj.transform.SetParent(GameObject.Find("/Map").transform);
        obj.transform.position = _pos;
        randomObjs.Add(new RandomObj(obj, _pos, _type, _event));
        InteractionManager.Inst.follow.isRandom = true;
    }
}
