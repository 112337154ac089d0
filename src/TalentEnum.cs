/// <summary>
/// 天赋：index i of DowerList and TalentPiecesList is (TalentEnum)i, and RoleTalent row i + 1.
/// </summary>
public enum TalentEnum
{
    /// <summary>
    /// 技能上限：extra skill slots.
    /// </summary>
    skill = 0,
    str,
    wit,
    agi,
    hpMax,
    mpMax,
    atk,
    atkSpd,
    def,
    mpRecover,
    cdr,
    gold,
}
