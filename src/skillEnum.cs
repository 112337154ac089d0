/// <summary>
/// 技能种类：决定 SkillBase.Init 读哪张表、调用哪个开始钩子。
/// </summary>
public enum skillEnum
{
    /// <summary>
    /// Values are implicit, 0 to 5; inserting a member shifts the numbers of later ones.
    /// </summary>
    role,           //玩家技能（RoleSkill）
    roleBasics,     //玩家基础攻击
    deadman,        //怪物可释放技能（MonsterSkill）
    deadmanBasics,  //怪物基础攻击
    deadmanPASV,    //怪物被动技能
    deadmanDie,     //怪物死亡时释放的技能
}
