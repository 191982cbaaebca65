namespace welrerio
{
    /// <summary>
    /// The local message store lives in the app data folder.
    /// </summary>
    public static class Constants
    {
        public static string DatabasePath => System.IO.Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "Messages.db3");
    }
}
