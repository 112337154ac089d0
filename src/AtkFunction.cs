/// <summary>
/// 攻击目标规则：the saved auto-target rule; toggle AttackMode(n+1) is value n.
/// </summary>
public enum AtkFunction
{
    /// <summary>
    /// 血量最多
    /// </summary>
    hpMax,
    /// <summary>
    /// 血量最少
    /// </summary>
    hpMin,
    /// <summary>
    /// 距离最近
    /// </summary>
    lengthMin,
}
