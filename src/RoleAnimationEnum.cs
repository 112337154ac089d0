/// <summary>
/// 角色动画编号（int 常量，可直接传给 ControlRoleAnim）。
/// </summary>
public static class RoleAnimationEnum
{
    //待机
    public const int daiji = 0;
    //移动
    public const int yidong = 11;
}
