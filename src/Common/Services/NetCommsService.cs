/*
 * Tracks the machine's network state for a WPF application by polling on a background thread every
 * seven seconds and publishing the results on the UI dispatcher. Each read of ConnectedNetworks
 * starts a separate thread that refreshes the cached Windows network list, so a read returns
 * whatever the last finished refresh stored. Start launches the polling loop once, Update copies a
 * snapshot into the public properties and raises OnNetworkStatusChanged, and Stop clears the flag
 * the loop checks. GetNetworkSpeed reports an adapter's link speed, while
 * GetNetworkConnectionSpeeds times a file download.
 */
using WelnoVo.Common.CustomEventArgs;
using Microsoft.WindowsAPICodePack.Net;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;

namespace WelnoVo.Common.Services
{
    public class NetCommsService
    {
        /// <summary>
        /// Used only by GetNetworkConnectionSpeeds for its timed download.
        /// </summary>
        private WebClient wc = new WebClient();
        private Uri URL = new Uri("http://speedtest.example/speedtest/1024kb.txt");
        public EventHandler<NetworkStatusChangedEventArgs> OnNetworkStatusChanged;
        /// <summary>
        /// Filled asynchronously by LoadConnectedNetworkInfo, so it may still be null right after
        /// construction.
        /// </summary>
        private NetworkCollection myConnectedNetworks;

        public NetworkCollection ConnectedNetworks
        {
            get
            {
                // Starts a refresh without waiting for it, so the value returned here is the
                // previous list.
                LoadConnectedNetworkInfo();
                return myConnectedNetworks;
            }
            set { myConnectedNetworks = value; }
        }
        /// <summary>
        /// Loop guard, set when the polling thread starts and cleared by Stop or by a failed
        /// Update.
        /// </summary>
        private bool myCheckNetworkConnection;
        private Thread myUpdateConnectionThread;
        public string DnsAddress { get; private set; }
        public string NetworkName { get; private set; }
        public string NetworkDisplayName { get; private set; }
        public bool NetworkConnected { get; private set; }
        public bool ConnectedToInternet { get; private set; }
        public string Speed { get; private set; }

        public NetCommsService()
        {
            LoadConnectedNetworkInfo();
        }

        public void Start()
        {
            StartNetworkConnectivityStatusThread();
        }

        private void StartNetworkConnectivityStatusThread()
        {
            if (myCheckNetworkConnection)
            {
                return;
            }

            myCheckNetworkConnection = true;

            myUpdateConnectionThread = new Thread(() =>
            {
                var networkName = string.Empty;
                var networkDisplayName = string.Empty;
                // These locals persist across iterations, so a failing pass keeps the previous
                // speed and connection flags.
                var speed = "0 mbs";
                var isConnected = false;
                bool isConnectedToInternet = false;

                while (myCheckNetworkConnection)
                {
                    try
                    {
                        // With no known networks, the status is published as None and
                        // disconnected, reusing the last measured speed.
                        if (ConnectedNetworks == null || !ConnectedNetworks.Any())
                        {
                            Update("None", "None", false, false, speed);
                            Thread.Sleep(7000);
                            continue;
                        }

                        // Prefers the first network with internet access, otherwise the first one
                        // in the list.
                        var network = ConnectedNetworks.FirstOrDefault(x => x.IsConnectedToInternet) ?? ConnectedNetworks.FirstOrDefault();

                        networkName = network.Name;
                        networkDisplayName = network.Name;
                        isConnected = network.IsConnected;
                        isConnectedToInternet = network.IsConnectedToInternet;
                        speed = GetNetworkSpeed();
                    }
                    catch (Exception ex)
                    {
                        App.LogError(ex, "Error starting network connectivity thread.");

                        // Names become Error only when the last pass lacked internet, and nothing
                        // is published for this pass.
                        if (!isConnectedToInternet)
                        {
                            networkName = "Error";
                            networkDisplayName = "Error";
                        }

                        Thread.Sleep(7000);
                        continue;
                    }

                    try
                    {
                        Update(networkDisplayName, networkName, isConnected, isConnectedToInternet, speed);
                    }
                    catch (Exception ex)
                    {
                        App.LogError(ex, "Error updating connection info.\n\nSee application errors for details.");
                        // Update throws here when there is no application or dispatcher, and the
                        // loop then ends after its sleep.
                        myCheckNetworkConnection = false;
                    }

                    Thread.Sleep(7000);
                }
            });
            myUpdateConnectionThread.Start();
        }

        private void Update(string theNetworkName, string theNetworkDisplayName, bool theIsConnected, bool theIsConnectedToInternet, string speed)
        {
            if (Application.Current == null || Application.Current.Dispatcher == null)
            {
                throw new Exception("Application.Current or Application.Dispatcher is NULL");
            }

            try
            {
                // Invoke runs synchronously on the UI thread, so the poller waits until the
                // properties are set and the handlers return.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NetworkName = theNetworkName;
                    NetworkDisplayName = theNetworkDisplayName;
                    NetworkConnected = theIsConnected;
                    ConnectedToInternet = theIsConnectedToInternet;
                    OnNetworkStatusChanged?.Invoke(this, new NetworkStatusChangedEventArgs()
                    {
                        NetworkName = NetworkName,
                        NetworkDisplayName = NetworkDisplayName,
                        IsConnected = NetworkConnected,
                        IsConnectedToInternet = ConnectedToInternet,
                    });
                    // Assigned after the event fires, and the event arguments carry no speed, so
                    // handlers that read Speed see the previous value.
                    Speed = speed;

                    // A lost connection or lost internet access triggers another background
                    // refresh of the network list.
                    if (!theIsConnected || !theIsConnectedToInternet)
                    {
                        LoadConnectedNetworkInfo();
                    }
                });
            }
            catch (Exception ex)
            {
                App.LogError(ex, ex.Message);
            }
        }

        private void LoadConnectedNetworkInfo()
        {
            new Thread(() =>
            {
                ConnectedNetworks = NetworkListManager.GetNetworks(NetworkConnectivityLevels.Connected);
            }).Start();
        }

        public void Stop()
        {
            // Only clears the flag; the loop exits after its current sleep of up to seven seconds.
            if (myUpdateConnectionThread != null && myUpdateConnectionThread.IsAlive)
            {
                myCheckNetworkConnection = false;
            }
        }

        public string GetNetworkSpeed()
        {
            string output = string.Empty;

            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Uses the first adapter that is up and has a gateway; with none, the result
                    // stays an empty string.
                    if (ni.OperationalStatus != OperationalStatus.Up || !ni.GetIPProperties().GatewayAddresses.Any()) continue;
                    ni.GetIPv4Statistics();
                    // Link speed is in bits per second: 1,000,000,000 / 1,000,000 / 8 = 125,
                    // giving "125MBps".
                    output = string.Format("{0}MBps", Math.Round(ni.Speed / 1000000m / 8, 2));
                    break;
                }
            }
            catch (Exception ex)
            {
                App.LogError(ex, "Error: GetNetworkConnectionSpeeds: " + ex.Message);
                output = "Speed Unknown";
            }

            return output;
        }

        public string GetNetworkConnectionSpeeds()
        {
            string output = string.Empty;
            // download excess amount of data from web, and get ticks it took to download it.
            var theFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "speedtest.txt");
            double tickCount = Environment.TickCount;
            wc.DownloadFile(URL, theFilePath);
            // Elapsed milliseconds, at least 1, converted to seconds; a 2500 ms download gives
            // 2.5.
            var doneInTicks = Math.Max(Math.Floor(Environment.TickCount - tickCount), 1) / 1000.0d;
            Math.Round(doneInTicks, 0);
            // Example: 1000024 / 1024 / 2.5 = 390.63. Download failures propagate to the caller,
            // since only the delete below is guarded.
            var kbps = Math.Round(1000024.0 / 1024 / doneInTicks, 2);
            output = $"Download rate: {kbps} kb/sec";

            // delete the file from the computer
            try
            {
                System.IO.File.Delete(theFilePath);
            }
            catch (Exception ex)
            {
                App.LogError(ex, "Error: GetNetworkConnectionSpeeds: " + ex.Message);
                // A failed delete replaces the measured rate with Unknown.
                output = "Unknown";
            }

            return output;
        }
    }
}
