// Stand-in for the device's app store client that the settings screen's rate button opens (the
// store app is found among the device's installed apps and asked to show the game's page): a
// device app, not rebuilt. No store app is installed here.
namespace Store
{
    public static class StoreApp
    {
        /// <summary>Whether the store app is installed on the device: never here.</summary>
        public static bool IsInstalled()
        {
            return false;
        }

        /// <summary>Opens the app's page in the store app; false when there is no store app.</summary>
        public static bool OpenAppPage(string appId)
        {
            return false;
        }
    }
}
