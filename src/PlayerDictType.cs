/// <summary>
/// PlayerAI.GetDict 取的 PlayerSkill 字段。
/// </summary>
public enum PlayerDictType
{
    skillLv,
    roleSkill,
    skillBase,
    skillPos,
    indexList,
}
