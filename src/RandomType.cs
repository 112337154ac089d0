/// <summary>
/// 地图上随机物的种类，对应 UIGameRandom 的两种模式（0 事件，其它 宝箱）。
/// </summary>
public enum RandomType
{
    randomEvent,
    treasureBox,
}
