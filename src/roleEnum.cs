/// <summary>
/// 单位类别：玩家、怪物、召唤物（分身）。
/// </summary>
public enum roleEnum
{
    role,
    deadman,
    summon,
}
