// Stand-in for Microsoft.AppCenter.Crashes: the Crashes service type named in AppCenter.Start.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes { }
}
