/*
 * Runs pet downloads through AMPSHelper behind a confirm popup and a progress popup, and reports
 * the outcome through one stored callback. DownloadPet and DownloadPets fill the queue and open
 * the confirm popup; OnContinueClick sets busy, opens the progress popup and calls ConsumeQueue,
 * which starts one download per call. AmpsMessage receives the status reports: Success moves to
 * the next queued ID, Progress moves the bar, Started marks the item as begun, and any other
 * status fails the batch. Cancelling, closing the confirm popup, finishing and failing each call
 * the callback, then clear it.
 */
using Cytera.AMPS;
using PalacePets.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using RenmeVia.Helpers;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.Management
{
    /// <summary>
    /// Manages downloading assets and keeping track of what has been downloaded.
    /// </summary>
    public class DownloadManager: Singleton<DownloadManager>
    {
        [SerializeField]
        protected GameObject downloadPopup = null;
        [SerializeField]
        protected GameObject failedPopup = null;
        [SerializeField]
        protected GameObject confirmPopup = null;
        [SerializeField]
        protected Text progressLabel = null;
        [SerializeField]
        protected Slider progressBar = null;

        /// <summary>
        /// Time in seconds, counted with unscaled time, that an item may wait for its Started
        /// report before the batch fails.
        /// </summary>
        [SerializeField]
        protected float downloadTimeout = 7f;
        /// <summary>
        /// Localization key for the text shown between the current item number and the total.
        /// </summary>
        [SerializeField]
        protected string ofLocKey = "download_indicator_of";

        /// <summary>
        /// numItems is the batch size and index is the 1-based position of the item now
        /// downloading, and both feed the progress label.
        /// </summary>
        private int numItems = 0;
        private int index = 0;

        private float downloadTimeoutCounter;

        private System.Collections.Generic.Queue<string> downloadQueue;
        /// <summary>
        /// started is cleared for each new item and set on its Started report, and only an item
        /// that has not started yet can time out.
        /// </summary>
        private bool started = false;
        /// <summary>
        /// busy is true from Continue until the batch ends, so the timeout runs only while a batch
        /// is in progress.
        /// </summary>
        private bool busy = false;

        private Action<bool> callback;

        protected override void Awake()
        {
            base.Awake();
            downloadQueue = new System.Collections.Generic.Queue<string>();
            busy = false;
        }

        /// <summary>
        /// The countdown runs only while AMPS is ready, a batch is in progress and the current item
        /// has not reported Started; after Started, no timeout applies to that item.
        /// </summary>
        protected virtual void Update()
        {
            if (!started && AMPSHelper.IsReady() && busy)
            {
                downloadTimeoutCounter -= Time.unscaledDeltaTime;
                if (downloadTimeoutCounter <= 0)
                {
                    AMPSHelper.StopAllDownloads();
                    // The timeout shows the failure popup, unlike a cancelled download.
                    Fail(true);
                }
            }
        }

        /// <summary>
        /// Attempt to open the download popup and download one item
        /// </summary>
        /// <param name="petID"></param>
        /// <param name="callback"></param>
        public void DownloadPet(string petID, Action<bool> callback)
        {
            if (!PopupController.InstanceExists)
            {
                Debug.LogError("Can't initiate a download without the popup controller");
                return;
            }
            this.callback = callback;
            // A single download always counts as a batch of one, so the label reads "1 <of> 1".
            numItems = 1;

            // Any IDs left from an earlier request are dropped, so only this pet is queued.
            downloadQueue.Clear();
            downloadQueue.Enqueue(petID);

            CloseSnipe();
            PopupController.Instance.OpenPopup(confirmPopup);
        }

        /// <summary>
        /// Attempt to open the download popup and download all items
        /// </summary>
        /// <param name="petIDs"></param>
        /// <param name="callback"></param>
        public void DownloadPets(IEnumerable<string> petIDs, Action<bool> callback)
        {
            if (!PopupController.InstanceExists)
            {
                Debug.LogError("Can't initiate a download without the popup controller");
                return;
            }
            this.callback = callback;
            downloadQueue.Clear();
            foreach (string petID in petIDs)
            {
                downloadQueue.Enqueue(petID);
            }

            // The total is taken from the queue after enqueuing, so it counts duplicate IDs too.
            numItems = downloadQueue.Count;

            // An empty list logs an error and returns without opening any popup.
            if (numItems == 0)
            {
                Debug.LogError("Downloading empty list. Ignoring");
                return;
            }

            PopupController.Instance.OpenPopup(confirmPopup);
        }

        /// <summary>
        /// Stop all active downloads and close the popup
        /// </summary>
        public void OnCancelClick()
        {
            // Cancelling ends the batch with a false result and clears busy, so Update stops
            // counting.
            AMPSHelper.StopAllDownloads();
            PopupController.Instance.ClosePopUp();

            if (callback != null)
            {
                callback(false);
            }
            callback = null;
            busy = false;
        }

        /// <summary>
        /// Close the currently open fail popup
        /// </summary>
        public void OnCloseFailedClick()
        {
            PopupController.Instance.ClosePopUp();
        }

        /// <summary>
        /// Close the currently open confirm popup and drop the queued downloads
        /// </summary>
        public void OnCloseConfirmClick()
        {
            PopupController.Instance.ClosePopUp();

            if (callback != null)
            {
                callback(false);
            }
            callback = null;
            // Declining at the confirm step leaves nothing queued for a later Continue.
            downloadQueue.Clear();
        }

        /// <summary>
        /// Start the download process
        /// </summary>
        public void OnContinueClick()
        {
            // index starts at 0 because ConsumeQueue increments it before the first download,
            // making the first item number 1.
            index = 0;
            busy = true;
            PopupController.Instance.OpenPopup(downloadPopup);
            ConsumeQueue();
        }

        public void CloseSnipe()
        {
            if (CrossPromoSnipesController.InstanceExists)
            {
                CrossPromoSnipesController.Instance.CloseSmallSnipe();
            }
        }

        /// <summary>
        /// Consume the queue by starting the next download, or closing the popup if there are none left
        /// </summary>
        private void ConsumeQueue()
        {
            if (downloadQueue.Count > 0)
            {
                // E.g. with two IDs queued, the first call sets index 1 and shows "1 <of> 2"; the
                // first Success sets index 2; the second Success finds the queue empty, closes the
                // popup and passes true to the callback.
                index++;
                started = false;
                // The bar starts at 0.01 rather than 0 for each new item.
                progressBar.normalizedValue = 0.01f;

                string petID = downloadQueue.Dequeue();
                // The timeout restarts for each item.
                downloadTimeoutCounter = downloadTimeout;
                // The game object and the method name "AmpsMessage" are passed to AMPSHelper as
                // the target for this download's status reports.
                AMPSHelper.DownloadAsset(petID, gameObject, "AmpsMessage");
                UpdateLabel();
            }
            else
            {
                PopupController.Instance.ClosePopUp();

                if (callback != null)
                {
                    callback(true);
                }
                callback = null;
                busy = false;
            }

        }

        /// <summary>
        /// Failing drops every ID still queued, closes the open popup and the snipe, and passes
        /// false to the callback; showPopup decides whether the failure popup appears.
        /// </summary>
        private void Fail(bool showPopup)
        {
            downloadQueue.Clear();
            PopupController.Instance.ClosePopUp();
            CloseSnipe();

            if (showPopup)
            {
                PopupController.Instance.OpenPopup(failedPopup);
            }

            if (callback != null)
            {
                callback(false);
            }
            callback = null;
            busy = false;
        }

        /// <summary>
        /// Callback for AMPSHelper downloads
        /// </summary>
        /// <param name="message"></param>
        private void AmpsMessage(string message)
        {
            // AMPS reports arrive as a single string that AMPSDownloadData parses into a status
            // and a progress value.
            AMPSDownloadData data = new AMPSDownloadData(message);

            switch (data.status)
            {
                case AMPSDownloadStatus.Started:
                    started = true;
                    break;
                case AMPSDownloadStatus.Success:
                    ConsumeQueue();
                    break;
                case AMPSDownloadStatus.Progress:
                    //AMPS is sending back bad progress values, so this crazy tweak makes it not absurd
                    progressBar.normalizedValue = Mathf.Max(data.progress, 0.01f);
                    UpdateLabel();
                    break;
                default:
                    // A Cancelled status fails the batch without the failure popup, and every
                    // other status not handled above shows it.
                    Fail(data.status != AMPSDownloadStatus.Cancelled);
                    break;
            }
        }

        private void UpdateLabel()
        {
            // E.g. index 2 and numItems 5 give "2 <text for ofLocKey> 5".
            progressLabel.text = string.Format("{0} {1} {2}", index, SmartLocalization.LanguageManager.Instance.GetTextValue(ofLocKey), numItems);
        }
    }
}
