/// <summary>
/// 提示类型 of a SkillIdMessageEvent: a passive skill gained, or a demon contract made.
/// </summary>
public enum ClickTips
{
    passiveSkill,
    contract,
}
