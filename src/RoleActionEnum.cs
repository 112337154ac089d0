/// <summary>
/// 角色动作，值即动画机 state 参数。
/// </summary>
public enum RoleActionEnum
{
    IDLE = 0,
    MOVE = 11,
}
