// Stand-in for Microsoft.AppCenter: AppCenter.Start, which does nothing here (analytics service, not reachable).
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) { }
    }
}
