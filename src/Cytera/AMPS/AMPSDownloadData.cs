/*
 * Turns one status message from the asset download callback into plain fields. The message is a
 * JSON object with asset, status and data fields. The status string decides what data means: a
 * file path on Success, an error message on Failed, or a progress number on Progress.
 */
using System;
using LitJson;

namespace Cytera.AMPS
{

    /// <summary>
    /// AMPS status return object.
    /// </summary>
    public class AMPSDownloadData
    {

        public string asset;
        public AMPSDownloadStatus status;
        public string path;
        public string message;
        public float progress;

        /// <summary>
        /// Creates an object based on the json data.
        /// </summary>
        /// <param name="json">JSON data</param>
        public AMPSDownloadData(string json)
        {
            // These defaults make a message that fails JSON parsing read as Failed, with empty
            // text and zero progress.
            asset = string.Empty;
            status = AMPSDownloadStatus.Failed;
            path = string.Empty;
            message = string.Empty;
            progress = 0;

            try
            {
                JsonData data = JsonMapper.ToObject(json);
                string statusString = (string)data["status"];
                string newData = (string)data["data"];

                asset = (string)data["asset"];
                // Enum.Parse is case sensitive, and an unknown status throws ArgumentException,
                // which the JsonException handler below does not catch.
                status = (AMPSDownloadStatus)Enum.Parse(typeof(AMPSDownloadStatus), statusString);

                switch (status)
                {
                    case AMPSDownloadStatus.Success:
                        path = newData;
                        break;

                    case AMPSDownloadStatus.Failed:
                        message = newData;
                        break;

                    case AMPSDownloadStatus.Progress:
                        // A status of "Progress" with data "0.5" gives progress 0.5. Text that is
                        // not a number makes float.Parse throw FormatException, which is also not
                        // caught here.
                        progress = float.Parse(newData, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }
            catch (JsonException e)
            {
                // parse failed
                UnityEngine.Debug.LogError("Error parsing AMPSDownloadData json: " + e.ToString());
            }
        }
    }
}
