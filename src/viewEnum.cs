/// <summary>
/// 技能按钮的范围提示结果（InteractionManager.AtkSkillRange）。
/// </summary>
public enum viewEnum
{
    no,
    canMutually,
    look,
    canNo,
}
