/*
 * Runs one stage. StartGame builds the map and loads area 1's waves, and Update spawns each wave
 * once the area clock reaches its HappenTime. UpdateWavePicking(false), called after a monster
 * dies, either pulls the next wave forward or, once nothing is alive and no wave is left, moves on
 * to the next area or ends the stage after area 5. Every spawned monster is kept in deadmanList
 * for these checks, while areaNum and dieNum drive the progress percentage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡管理：地图、区域、按 LevelSetting 的波次刷怪、击杀进度。
/// </summary>
public class MapManager
{
    public static MapManager Inst { get { return Singleton<MapManager>.Inst; } }

    /// <summary>
    /// 地图生成
    /// </summary>
    public MapCreat mapCreat = new MapCreat();

    int area = 1;

    /// <summary>
    /// 当前区域（1..5）
    /// </summary>
    public int Area
    {
        get { return area; }
    }

    //本区域的波次（按出现时间排序）
    List<LevelSetting> waves = new List<LevelSetting>();

    //下一个要出现的波次
    int waveIndex;

    //本区域进行的时间（游戏逻辑停下时不计）
    float areaTime;

    //本区域波次怪物的总数（分裂、召唤出的不算）
    int areaNum;

    //本区域击杀数
    int dieNum;

    List<DeadmanAI> deadmanList = new List<DeadmanAI>();

    /// <summary>
    /// 本局生成的怪物
    /// </summary>
    public List<DeadmanAI> DeadmanList
    {
        get { return deadmanList; }
    }

    /// <summary>
    /// 攻略进度（百分比）：每个区域占20，区域内按击杀数计
    /// </summary>
    public int WaveProcess
    {
        get
        {
            // The arithmetic is integer. In area 2 with areaNum 10 and dieNum 5 this gives 20 +
            // 100 / 10 = 30, and all kills in area 5 give 100.
            int _process = (area - 1) * 20;
            if (areaNum > 0)
            {
                _process += dieNum * 20 / areaNum;
            }
            return _process;
        }
    }

    /// <summary>
    /// 开始一局：生成当前关卡的地图，从区域1开始
    /// </summary>
    public void StartGame()
    {
        deadmanList.Clear();
        mapCreat.CreatMap(ReadAndWriteFiles.Inst.MapTable);
        area = 1;
        UpdateWavePicking(true);
    }

    /// <summary>
    /// 退出一局：拆除地图，清空波次
    /// </summary>
    public void ExitGame()
    {
        deadmanList.Clear();
        waves.Clear();
        mapCreat.Clear();
    }

    /// <summary>
    /// 波次更新。_isStart：区域开始，读出本区域的波次并从头计时；
    /// 否则（怪物死亡后）场上没有活着的怪物时，下一波提前出现。
    /// </summary>
    public void UpdateWavePicking(bool _isStart)
    {
        if (_isStart)
        {
            waves.Clear();
            areaNum = 0;
            int _mapId = ReadAndWriteFiles.Inst.MapTable;
            // Rows are looked up by Id 1..dataCount, so only rows with Ids in that range count,
            // and the reader must already be loaded.
            for (int i = 1; i <= LevelSettingReader.dataCount; i++)
            {
                LevelSetting _level = LevelSettingReader.Lookup(i);
                if (_level != null && _level.MapId == _mapId && _level.Area == area)
                {
                    waves.Add(_level);
                    // Each wave adds its number of monster ids times MonsterNum, so MonsterId
                    // "3,5" with MonsterNum 4 adds 8.
                    areaNum += PublicFunction.SplitStringToInt(_level.MonsterId).Count * _level.MonsterNum;
                }
            }
            // Waves with the same HappenTime are ordered by Round, and Update spawns them in this
            // order.
            waves.Sort((a, b) => a.HappenTime != b.HappenTime ? a.HappenTime.CompareTo(b.HappenTime) : a.Round.CompareTo(b.Round));
            waveIndex = 0;
            areaTime = 0;
            dieNum = 0;
            return;
        }

        // Destroyed monsters drop out first. Any monster still above 0 HP means the fight goes on,
        // and nothing changes.
        deadmanList.RemoveAll(item => item == null);
        foreach (DeadmanAI item in deadmanList)
        {
            if (item.HP > 0)
            {
                return;
            }
        }

        if (waveIndex < waves.Count)
        {
            // The clock moves forward to the next wave's time and never back, so the next Update
            // spawns that wave.
            areaTime = Mathf.Max(areaTime, waves[waveIndex].HappenTime);
        }
        else if (InteractionManager.Inst.follow.HP > 0 && deadmanList.FindAll(item => item.gameObject.activeSelf).Count <= 1)
        {
            // 区域完成（最后一只怪物回收时）：加载界面里进入下一区域，第5区域之后关卡胜利
            Debug.Log("区域" + area + "的怪物已全部消灭");
            if (area < 5)
            {
                UIManager.Show<UILoadingMap>();
                // area is raised before the waves are read again, since UpdateWavePicking(true)
                // filters by it. The player is moved only after the new map exists, because
                // BornPos reads it.
                area++;
                mapCreat.CreatMap(ReadAndWriteFiles.Inst.MapTable);
                UpdateWavePicking(true);
                InteractionManager.Inst.follow.transform.position = mapCreat.BornPos;
                InteractionManager.Inst.follow.SetNav(true);
                InteractionManager.Inst.follow.OnPass();
            }
            else
            {
                UIManager.Show<UIGameAreaOver>(true);
            }
        }
    }

    /// <summary>
    /// 击杀计数（分裂出的怪物不计）
    /// </summary>
    public void DieNum()
    {
        dieNum++;
    }

    /// <summary>
    /// 每帧（由玩家驱动）：到时间的波次出现
    /// </summary>
    public void Update()
    {
        if (!GameProp.Inst.isUpdate || GameProp.Inst.isMain)
        {
            return;
        }

        areaTime += Time.deltaTime;
        // This is a while loop, so several waves that are due together, as after a jump of the
        // clock, all spawn in the same frame.
        while (waveIndex < waves.Count && waves[waveIndex].HappenTime <= areaTime)
        {
            CreatWave(waves[waveIndex]);
            waveIndex++;
        }
    }

    /// <summary>
    /// 遮挡处理：地图平坦，镜头与角色之间没有会挡住角色的地块，无需处理
    /// </summary>
    public void UpdateOcclusion()
    {
    }

    /// <summary>
    /// 一波怪物：MonsterId 里的每种各 MonsterNum 只，在刷怪点 HappenPos 附近出现
    /// </summary>
    void CreatWave(LevelSetting _level)
    {
        Vector3 _point = mapCreat.GetPoint(_level.HappenPos);
        foreach (int id in PublicFunction.SplitStringToInt(_level.MonsterId))
        {
            for (int i = 0; i < _level.MonsterNum; i++)
            {
                // Each monster lands within one unit of the spawn point on x and z.
                Vector3 _pos = _point + new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
                CreatDeadmanAI(_pos, id, _level);
            }
        }
    }

    /// <summary>
    /// 波次怪物：用本波的 LevelSetting 设定倍率、掉落和追击
    /// </summary>
    DeadmanAI CreatDeadmanAI(Vector3 _pos, int _id, LevelSetting _level)
    {
        DeadmanAI _ai = InteractionManager.Inst.CreatMonster(_pos, 0, roleEnum.deadman, _id);
        _ai.StartNature(_level);
        deadmanList.Add(_ai);
        return _ai;
    }

    /// <summary>
    /// 分裂、召唤的怪物：沿用生成者的倍率
    /// </summary>
    public DeadmanAI CreatDeadmanAI(Vector3 _pos, int _id, float _multi)
    {
        // These monsters join deadmanList, so the area cannot end while they live, but areaNum,
        // built only from the waves, does not include them.
        DeadmanAI _ai = InteractionManager.Inst.CreatMonster(_pos, 0, roleEnum.deadman, _id);
        _ai.StartNature(_multi);
        deadmanList.Add(_ai);
        return _ai;
    }
}
