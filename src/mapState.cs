/// <summary>
/// 一局结束的方式（UIGameProp.ResetGame）。
/// </summary>
public enum mapState
{
    dieOver,
}
