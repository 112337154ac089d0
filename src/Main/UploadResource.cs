namespace Main
{
    /// <summary>
    /// 资源更新：every resource ships with the game, so there is nothing to download.
    /// </summary>
    public class UploadResource
    {
        public static bool GetIsFinish()
        {
            return true;
        }

        /// <summary>
        /// Ends the downloads; none run.
        /// </summary>
        public static void CloseAll()
        {
        }
    }
}
