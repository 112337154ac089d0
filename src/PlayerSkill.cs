/// <summary>
/// Bundles one skill slot's data, which the constructor sets: the RoleSkill record, level, slot
/// position, SkillBase instance and list index.
/// </summary>
public class PlayerSkill
{
    public RoleSkill roleSkill;
    public int skillLv;
    public int skillPos;
    public SkillBase skillbase;
    public int indexInList;

    public PlayerSkill(RoleSkill _roleSkill, int _skillLv, int _skillPos, SkillBase _skillbase, int _indexInList) {
        roleSkill = _roleSkill;
        skillLv = _skillLv;
        skillPos = _skillPos;
        skillbase = _skillbase;
        indexInList = _indexInList;
    }
}
