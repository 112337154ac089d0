using Store;

/// <summary>
/// 商店评价：checks for the device's store app and opens the game's page in it (the rate button of
/// UI_CitySetting).
/// </summary>
public class TapManager
{
    public static TapManager Inst { get { return Singleton<TapManager>.Inst; } }

    /// <summary>
    /// True when the store app is installed.
    /// </summary>
    public bool CheckTap()
    {
        return StoreApp.IsInstalled();
    }

    /// <summary>
    /// Opens the page of app _appId in the store app.
    /// </summary>
    public void openAPPinTap(string _appId)
    {
        StoreApp.OpenAppPage(_appId);
    }
}
