/*
 * Reuses GameObjects. RecycleObj deactivates an object and files it under its current name. GetObj
 * hands out an idle filed object, or instantiates Prefabs/<folder>/<name> if there is none. The
 * key is the name alone, so objects must keep the name GetObj gave them, and same-named prefabs
 * from different folders share one list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：回收的物体按名字存放，取不到空闲的时从 Resources 的 Prefabs/文件夹/名字 实例化。
/// </summary>
public class ObjectPool
{
    private static ObjectPool instance;

    public static ObjectPool GetInstance()
    {
        if (instance == null)
        {
            instance = new ObjectPool();
        }
        return instance;
    }

    //回收的物体，按名字分组
    Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// 取一个激活的物体，名字为 _name：池里有空闲的就复用（放回场景根下），否则实例化预制体。
    /// </summary>
    public GameObject GetObj(string _folder, string _name)
    {
        GameObject obj = null;
        List<GameObject> list;
        if (pool.TryGetValue(_name, out list))
        {
            // 已销毁的（场景清空）和回收后又被直接打开使用的都不算空闲
            list.RemoveAll(item => item == null || item.activeSelf);
            if (list.Count > 0)
            {
                obj = list[0];
                list.RemoveAt(0);
                obj.transform.SetParent(null);
            }
        }

        if (obj == null)
        {
            obj = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + _folder + "/" + _name));
            obj.name = _name;
        }

        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// 回收：关闭物体留待复用。父物体保持不变（AIBase.Die 回收 effect 下的物体后，PortalAI 还要在 effect 下找到它们）；
    /// _isRoot 为真时同时移到场景根下。
    /// </summary>
    public void RecycleObj(GameObject _obj, bool _isRoot = false)
    {
        // The parent is kept unless _isRoot is set, so an object recycled under the map root is
        // destroyed with the map. GetObj later drops such entries.
        _obj.SetActive(false);
        if (_isRoot)
        {
            _obj.transform.SetParent(null);
        }

        List<GameObject> list;
        if (!pool.TryGetValue(_obj.name, out list))
        {
            list = new List<GameObject>();
            pool.Add(_obj.name, list);
        }
        if (!list.Contains(_obj))
        {
            list.Add(_obj);
        }
    }
}
