/*
 * Drives the asset service by hand from a UI. Each public method calls one AMPSHelper static
 * method and writes the result into a Text, and download results come back as JSON through
 * DownloadCB.
 */
using UnityEngine;
using UnityEngine.UI;
using Cytera.AMPS;

public class AMPSTest : MonoBehaviour {

    public string assetName;

    public Text downloadStatus;

    private Text readyText;
    private Text assetPath;

    public void CheckReady(Text text)
    {
        bool ready = AMPSHelper.IsReady();
        text.text = ready.ToString();
    }

    public void GetAsset(Text text)
    {
        string path = AMPSHelper.GetAsset(assetName, true, true);
        // A null or empty path is shown as "Not Available", even though offline copies are
        // allowed.
        if (string.IsNullOrEmpty(path))
        {
            path = "Not Available";
        }
        text.text = path;
    }

    public void DownloadAsset()
    {
        // The callback name must match the DownloadCB method below, because it is passed as a
        // string.
        AMPSHelper.DownloadAsset(assetName, gameObject, "DownloadCB");
        downloadStatus.text = "Download Requested";
    }

    public void StopDownloads()
    {
        AMPSHelper.StopAllDownloads();
    }

    void DownloadCB(string json)
    {
        downloadStatus.text = json;

        AMPSDownloadData data = new AMPSDownloadData(json);
        Debug.LogError("---UNITY CB DOWNLOAD Status: " + data.status.ToString());
    }
}
