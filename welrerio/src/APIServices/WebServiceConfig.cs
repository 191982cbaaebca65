/*
 * Holds the outside endpoint addresses as public static fields, each read once from its
 * environment variable on first use of the class and falling back to a built-in default.
 */
namespace welrerio.APIServices
{
    /// <summary>
    /// Every outside address; each can be overridden by its environment variable.
    /// </summary>
    class WebServiceConfig
    {
        public static string BaseUrl = Setting("WELRERIO_BASE_URL", "https://api.pharmacy-backend.example/");
        public static string ChatHubUrl = Setting("WELRERIO_CHAT_HUB_URL", "https://chat.pharmacy-backend.example/chathub");
        public static string ChatUrl = Setting("WELRERIO_CHAT_URL", "https://chat.service.example");
        public static string VideoUrl = Setting("WELRERIO_VIDEO_URL", "https://vdoapiconnect.com/ConnectorSuite.svc/GetVideoURL");

        /// <summary>
        /// Only a null result, meaning the variable is unset, selects the default.
        /// </summary>
        static string Setting(string name, string defaultValue) => System.Environment.GetEnvironmentVariable(name) ?? defaultValue;
    }
}
