/*
 * Event data that names a network by name and display name, with separate flags for being
 * connected and for reaching the internet.
 */
using System;

namespace WelnoVo.Common.CustomEventArgs {
    public class NetworkStatusChangedEventArgs : EventArgs {
        public string NetworkName { get; set; }

        public string NetworkDisplayName { get; set; }

        public bool IsConnected { get; set; }

        public bool IsConnectedToInternet { get; set; }
    }
}
