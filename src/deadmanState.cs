/// <summary>
/// 怪物状态机的状态；idle 在前，新怪物默认为 idle。
/// </summary>
public enum deadmanState
{
    idle,
    spotting,
    spottingIdle,
    spottingMiss,
    atk,
    atkSkill,
    atkIdle,
}
