/*
 * Each frame the drop recycles itself once play is back in the city; otherwise GetAwardManager
 * picks it up when the live hero comes within getRange.
 */
using UnityEngine;

/// <summary>
/// 掉落物：每帧看角色是否走近，走近就被拾取；一局结束（回到主城）后回到对象池。
/// </summary>
public class AwardObj : MonoBehaviour
{
    /// <summary>
    /// 拾取距离
    /// </summary>
    public float getRange = 1.5f;

    void Update()
    {
        if (GameProp.Inst.isMain)
        {
            GetAwardManager.Inst.Recycle(gameObject);
            return;
        }
        PlayerAI _follow = InteractionManager.Inst.follow;
        //游戏逻辑停下时（升级、加载、结算面板）不拾取，一次经验只弹一次升级
        if (!GameProp.Inst.isUpdate || _follow == null || _follow.HP <= 0)
        {
            return;
        }
        // Vector3.Distance measures in 3D, so a height difference counts toward the range too.
        if (Vector3.Distance(transform.position, _follow.transform.position) < getRange)
        {
            GetAwardManager.Inst.PickUp(gameObject);
        }
    }
}
