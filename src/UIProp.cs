/// <summary>
/// 界面之间共用的数据。
/// </summary>
public class UIProp
{
    public static UIProp Inst { get { return Singleton<UIProp>.Inst; } }

    /// <summary>
    /// UILoading 上一次的目标场景；开始时在主城。
    /// </summary>
    public string startScene = "City";
}
