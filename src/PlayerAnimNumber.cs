/// <summary>
/// 玩家动画编号，值即动画机 state 参数。
/// </summary>
public enum PlayerAnimNumber
{
    Idle = 0,
    Run = 11,
}
