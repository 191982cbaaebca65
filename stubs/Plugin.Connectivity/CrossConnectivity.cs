// Stand-in for Plugin.Connectivity: answers from this machine's network state.
using System;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    /// <summary>
    /// Only IsConnected and ConnectivityChanged are declared; the plugin's IConnectivity also has
    /// reachability checks, connection types and bandwidths.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }

    class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        internal ConnectivityImplementation() =>
            NetworkChange.NetworkAvailabilityChanged += (s, e) => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<IConnectivity> Instance = new Lazy<IConnectivity>(() => new ConnectivityImplementation());
        public static IConnectivity Current => Instance.Value;
    }
}
