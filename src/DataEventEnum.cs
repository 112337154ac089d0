/// <summary>
/// 数据打点事件：the analytics events that DataManager.SetData records.
/// </summary>
public enum DataEventEnum
{
    /// <summary>
    /// DataManager.SetData logs these member names as they stand, so renaming a member changes the
    /// text the log records.
    /// </summary>
    MapFirstEnterTime,
    MapSecondEnterTime,
    SettingClickTime,
    CloseMusicTime,
    CloseSoundEffectTime,
    EvaluateTime,
    AddMoneyClickTime,
    MoneyRewardAdClickTime,
    LuneUpgradeTime,
    DestroyLuneUpgradeTime,
    ArcaneLuneUpgradeTime,
    GuardLuneUpgradeTime,
    StrUpClickTime,
    WitUpClickTime,
    AgiUpClickTime,
}
