/*
 * The AMPSTest screen: AMPSTest with the texts it writes and a button for each of its calls
 * (ready, get asset, download, stop), asking for the downloadable pet "bm".
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class AMPSTestScreen
    {
        private static void Row(Button button, Text text, float y)
        {
            ((RectTransform)button.transform).anchoredPosition = new Vector2(-700, y);
            B.Text("Label", button.transform, button.name, 200, 120);
            if (text != null) ((RectTransform)text.transform).anchoredPosition = new Vector2(300, y);
        }

        [Scene("AMPSTest")]
        private static void Build()
        {
            B.Camera();
            B.Go<EventSystem>("EventSystem");
            Canvas canvas = B.Canvas("AMPSTestCanvas");
            AMPSTest test = B.Go<AMPSTest>("AMPSTest");
            test.assetName = "bm";

            Text ready = B.Text("ReadyText", canvas.transform, "", 1200, 100);
            Text path = B.Text("AssetPathText", canvas.transform, "", 1200, 100);
            test.downloadStatus = B.Text("DownloadStatusText", canvas.transform, "", 1200, 200);

            Button check = B.Button("CheckReady", canvas.transform);
            B.On<Text>(check.onClick, test.CheckReady, ready);
            Row(check, ready, 450);
            Button get = B.Button("GetAsset", canvas.transform);
            B.On<Text>(get.onClick, test.GetAsset, path);
            Row(get, path, 250);
            Row(B.Button("DownloadAsset", canvas.transform, new Action(test.DownloadAsset)), test.downloadStatus, 0);
            Row(B.Button("StopDownloads", canvas.transform, new Action(test.StopDownloads)), null, -250);
        }
    }
}
