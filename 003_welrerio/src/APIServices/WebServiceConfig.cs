namespace welrerio.APIServices
{
    class WebServiceConfig
    {
        /// <summary>
        /// Relative request paths resolve against this, so it keeps its trailing slash.
        /// </summary>
        public static string BaseUrl = "https://api.pharmacy-backend.example/";
    }
}
