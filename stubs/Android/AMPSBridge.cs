/*
 * Stand-in for the asset service's Java bridge (com.renmevia.amps.AMPSBridge): a small working
 * replacement whose "server" is a local folder (ServerFolder, a setting of the Player). Downloads
 * copy the asset from it into the storage path over the following frames, reporting Started,
 * Progress and Success or Failed (Cancelled when stopped, NotReachable while the device is offline)
 * as JSON to the named GameObject.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Android
{
    [JavaClass("com.renmevia.amps.AMPSBridge")]
    public class AMPSBridge
    {
        /// <summary>The folder the replacement serves assets from.</summary>
        public static string ServerFolder = "";

        private static AMPSBridge bridge;
        private string storagePath;
        private bool ready;
        private readonly List<Download> downloads = new List<Download>();

        private class Download
        {
            public string Asset, Target, Method;
            public byte[] Data;
            public int Copied;
            public bool Started;
        }

        public static AMPSBridge instance(Activity activity)
        {
            if (bridge == null) bridge = new AMPSBridge();
            return bridge;
        }

        public void InitAMPS(string appName, string version, string language, string deviceModel, string screenSize, string quality, string storagePath, bool wifiOnly, int maxDownloads, bool debug)
        {
            this.storagePath = storagePath;
            downloads.Clear();
            Directory.CreateDirectory(storagePath);
            ready = true;
            EngineHost.Print("amps", "initialized " + appName + " " + version + " (" + language + ") at " + storagePath);
        }

        public bool IsReady() { return ready; }

        private string StoredPath(string asset) { return Path.Combine(storagePath ?? "", asset); }

        public string GetAsset(string assetName, bool allowOfflineAssets, bool checkForLatestVersion)
        {
            return ready && File.Exists(StoredPath(assetName)) ? StoredPath(assetName) : null;
        }

        public void SaveAssetCatalog()
        {
            if (!ready) return;
            string[] stored = Directory.GetFiles(storagePath).Select(Path.GetFileName).Where(f => f != "amps_catalog.txt").OrderBy(f => f).ToArray();
            File.WriteAllLines(Path.Combine(storagePath, "amps_catalog.txt"), stored);
        }

        private static string Json(string asset, string status, string data)
        {
            return new LitJson.JsonData { ["asset"] = asset, ["status"] = status, ["data"] = data }.ToJson();
        }

        private static void Send(Download d, string status, string data)
        {
            UnityPlayer.UnitySendMessage(d.Target, d.Method, Json(d.Asset, status, data));
        }

        public void DownloadAsset(string assetName, string unityObject, string unityMethod)
        {
            var d = new Download { Asset = assetName, Target = unityObject, Method = unityMethod };
            string source = Path.Combine(ServerFolder ?? "", assetName);
            if (File.Exists(source)) d.Data = File.ReadAllBytes(source);
            downloads.Add(d);
            EngineHost.Later(() => Step(d));
        }

        /// <summary>One frame of a download: a quarter of the file a frame.</summary>
        private void Step(Download d)
        {
            if (!downloads.Contains(d)) return;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                downloads.Remove(d);
                Send(d, "NotReachable", "");
                return;
            }
            if (!d.Started)
            {
                d.Started = true;
                Send(d, "Started", "");
            }
            else if (d.Data == null)
            {
                downloads.Remove(d);
                Send(d, "Failed", "The server has no asset " + d.Asset);
                return;
            }
            else if (d.Copied < d.Data.Length)
            {
                d.Copied = System.Math.Min(d.Data.Length, d.Copied + d.Data.Length / 4 + 1);
                Send(d, "Progress", ((float)d.Copied / d.Data.Length).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                downloads.Remove(d);
                File.WriteAllBytes(StoredPath(d.Asset), d.Data);
                SaveAssetCatalog();
                Send(d, "Success", StoredPath(d.Asset));
                return;
            }
            EngineHost.Later(() => Step(d));
        }

        public void StopAllDownloads()
        {
            foreach (Download d in downloads.ToArray())
            {
                downloads.Remove(d);
                Send(d, "Cancelled", "");
            }
        }
    }
}
