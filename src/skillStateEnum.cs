/// <summary>
/// 技能状态。no 必须是默认值（0）：不在 no 的技能每帧由 AIBase 推动。
/// </summary>
public enum skillStateEnum
{
    no,                 //未释放
    spotting,           //追踪目标（进入范围后聚能）
    conjure,            //聚能（一帧的准备）
    sing,               //吟唱
    breakSkill,         //被打断
    takeEffect,         //生效
    takeEffectContinue, //持续生效
    FHR,                //僵直及后摇
    wait,               //后摇结束，等待飞行物等收尾
}
