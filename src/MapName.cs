/// <summary>
/// 地图名：the four stages in order; index = MapTable - 1, and the names are shown on the stage
/// buttons and in the area banner.
/// </summary>
public enum MapName
{
    乱蓬蓬,
    黑呼呼,
    哇呜呜,
    /// <summary>
    /// Placeholder: the fourth stage's name appears nowhere in the code.
    /// </summary>
    第四关,
}
