/// <summary>
/// 神像：index i of GodLevel; statue i reads GodStatue rows i*50 + level.
/// </summary>
public enum GodStatueEnum
{
    /// <summary>
    /// 毁灭符文：HP and attack.
    /// </summary>
    destroyGod,
    /// <summary>
    /// 奥术符文：MP and MP regeneration.
    /// </summary>
    uninhibitedGod,
    /// <summary>
    /// 守卫符文：damage and cooldown reduction.
    /// </summary>
    patronGod,
}
