/*
 * Builds a stage's map from two JSON text assets under Resources/Maps, all under one new root
 * object named "Map". Tile prefabs from Prefabs/Map are placed with their position, rotation and
 * scale, and barrier prefabs are set at ground height. Tiles keep their file names, which is how
 * BornPos and GetPoint find the spawn points among the root's children. CreatMap calls Clear
 * itself before each rebuild.
 */
using UnityEngine;

/// <summary>
/// 地图生成：按关卡的地图文件（Resources/Maps/关卡ID 与 关卡ID_barrier）摆放地块和障碍。
/// 地块 "born" 是角色出生点，"point0".."point3" 是刷怪点（LevelSetting.HappenPos）。
/// </summary>
public class MapCreat
{
    //地图根物体
    GameObject root;

    bool isFinish;

    /// <summary>
    /// 地图是否生成完毕
    /// </summary>
    public bool GetIsFinish()
    {
        return isFinish;
    }

    /// <summary>
    /// 角色出生点
    /// </summary>
    public Vector3 BornPos
    {
        // Transform.Find searches only the root's direct children, so a map file without a tile
        // named born makes this throw.
        get { return root.transform.Find("born").position; }
    }

    /// <summary>
    /// 刷怪点
    /// </summary>
    public Vector3 GetPoint(int _index)
    {
        return root.transform.Find("point" + _index).position;
    }

    /// <summary>
    /// 生成关卡地图：地块按名字摆在位置、旋转、缩放上，障碍带 NavMeshSourceTag
    /// </summary>
    public void CreatMap(int _mapId)
    {
        // Object.Destroy takes effect at the end of the frame, so the old root still exists
        // alongside the new one until then.
        Clear();
        root = new GameObject("Map");

        MapReaders _map = JsonUtility.FromJson<MapReaders>(Resources.Load<TextAsset>("Maps/" + _mapId).text);
        foreach (MapReader item in _map.mapReaders)
        {
            GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Map/" + item.name), root.transform);
            obj.name = item.name;
            obj.transform.position = new Vector3(item.x, item.y, item.z);
            obj.transform.rotation = Quaternion.Euler(item.Rx, item.Ry, item.Rz);
            obj.transform.localScale = new Vector3(item.Lx, item.Ly, item.Lz);
        }

        MapBarrierReaders _barrier = JsonUtility.FromJson<MapBarrierReaders>(Resources.Load<TextAsset>("Maps/" + _mapId + "_barrier").text);
        foreach (MapBarrierReader item in _barrier.mapBarrierReaders)
        {
            GameObject obj = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Map/barrier"), root.transform);
            obj.name = "barrier";
            obj.transform.position = new Vector3(item.x, 0, item.z);
        }

        isFinish = true;
    }

    /// <summary>
    /// 拆除地图
    /// </summary>
    public void Clear()
    {
        if (root != null)
        {
            Object.Destroy(root);
        }
        root = null;
        isFinish = false;
    }
}
