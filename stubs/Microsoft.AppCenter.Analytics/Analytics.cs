// Stand-in for Microsoft.AppCenter.Analytics: the Analytics service type named in AppCenter.Start.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}
