/// <summary>
/// 对象池的资源文件夹，对应 Resources/Prefabs 下的同名文件夹。
/// </summary>
public enum objectResourcesEnum
{
    Effect,
    MonsterEffect,
    HintEffect,
    Role,
    Monster,
}
