/*
 * Keeps the drop objects on the field and pays out the run's pending experience through them.
 * CreatAward places a pooled drop, AwardObj calls PickUp when the hero reaches one, and GetAward
 * collects whatever is left. The experience itself stays in GameProp.AwardList[1] until it is paid
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 掉落管理：怪物死亡留下的掉落物，角色走近时拾取（经验来自本局奖励池 GameProp.AwardList[1]）。
/// </summary>
public class GetAwardManager
{
    public static GetAwardManager Inst { get { return Singleton<GetAwardManager>.Inst; } }

    //场上还没拾取的掉落
    List<GameObject> awardList = new List<GameObject>();

    /// <summary>
    /// 在怪物死亡的位置放一个掉落物（_kind 0：经验，预制体 Prefabs/Effect/award_0）
    /// </summary>
    public void CreatAward(Vector3 _pos, int _kind)
    {
        awardList.RemoveAll(item => item == null);
        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "award_" + _kind);
        obj.transform.position = _pos;
        awardList.Add(obj);
    }

    /// <summary>
    /// 拾取一个掉落：奖励池里还没给出的经验由场上的掉落平分
    /// </summary>
    public void PickUp(GameObject _obj)
    {
        // The share is taken before Recycle, so the count still includes this drop. With 31
        // experience pending and 3 drops, the shares are 10, 10 and then 11, the last drop taking
        // the remainder.
        int _exp = GameProp.Inst.AwardList[1] / awardList.Count;
        GameProp.Inst.AwardList[1] -= _exp;
        Recycle(_obj);
        InteractionManager.Inst.follow.ExpAdd(_exp);
    }

    /// <summary>
    /// 区域结束：剩下的掉落全部拾取，经验一次给出
    /// </summary>
    public void GetAward()
    {
        foreach (GameObject item in awardList.ToArray())
        {
            Recycle(item);
        }
        // Whatever remains after the recycling is given at once, even if there were no drops.
        int _exp = GameProp.Inst.AwardList[1];
        GameProp.Inst.AwardList[1] = 0;
        InteractionManager.Inst.follow.ExpAdd(_exp);
    }

    /// <summary>
    /// 掉落回到对象池
    /// </summary>
    public void Recycle(GameObject _obj)
    {
        awardList.Remove(_obj);
        if (_obj != null)
        {
            ObjectPool.GetInstance().RecycleObj(_obj);
        }
    }
}
