/// <summary>
/// 广告类型：what a rewarded ad pays for (treasure boxes in a run, gold in the city).
/// </summary>
public enum AdType
{
    BoxAwardAd,
    MoneyAwardAd,
}
