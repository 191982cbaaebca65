// Stand-in for Xamarin.Essentials: Connectivity answered from this machine's network state.
using System;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static event EventHandler<ConnectivityChangedEventArgs> Changed;

        /// <summary>
        /// Any available network interface counts as Internet here, while Xamarin.Essentials can
        /// also report Local or ConstrainedInternet from the network's capabilities.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (Changed == null) NetworkChange.NetworkAvailabilityChanged += OnAvailabilityChanged;
                Changed += value;
            }
            remove
            {
                Changed -= value;
                if (Changed == null) NetworkChange.NetworkAvailabilityChanged -= OnAvailabilityChanged;
            }
        }

        static void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e) =>
            Changed?.Invoke(null, new ConnectivityChangedEventArgs(e.IsAvailable ? NetworkAccess.Internet : NetworkAccess.None));
    }
}
