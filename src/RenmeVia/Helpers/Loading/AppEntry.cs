/*
 * Entry-scene startup. Each frame, Update waits until write-external-storage permission is
 * granted, then starts the expansion-file fetch through GooglePlayDownloader once. When the main
 * OBB path resolves, BuildConfig is initialised and the next scene loads straight away. If setup
 * fails, the same load happens after loadDelay seconds. The obbStart flag keeps Update from
 * starting the download a second time.
 */
using System.Collections;
using RenmeVia.Helpers.Systems;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenmeVia.Helpers.Loading
{
    public class AppEntry : MonoBehaviour
    {
        [SerializeField]
        private string nextScene;

        [SerializeField]
        private float loadDelay;

        [SerializeField]
        private bool allowMultiTouchInput;

        private bool obbStart;
        private string obbPath;

        private void Awake()
        {
            Input.multiTouchEnabled = allowMultiTouchInput;
        }

        private void Start()
        {
        }

        private void LoadNextSceneDelayed()
        {
            // Invoke looks the method up by this string, so renaming LoadNextScene without
            // changing the string stops the delayed load.
            Invoke("LoadNextScene", loadDelay);
        }

        private void LoadNextScene()
        {
            Singleton<BuildConfig>.Instance.Initialize();
            SceneManager.LoadScene(nextScene);
        }

        private void Update()
        {
            if (obbStart)
            {
                return;
            }

            if (Platform.PlatformHelper.CheckPermission(Platform.PlatformHelper.PermissionType.WriteExternalData))
            {
                DownloadOBB();
            }
        }

        private void DownloadOBB()
        {
            // This is set before anything can fail, so Update never re-enters even when a failure
            // path below returns early.
            obbStart = true;
            var publicKey = Singleton<BuildConfig>.Instance.GooglePublicKey;
            if (!GooglePlayDownloader.Initialize(publicKey))
            {
                Debug.LogError("DownloadOBB: Initialize Failed");
                LoadNextSceneDelayed();
                return;
            }

            obbPath = GooglePlayDownloader.GetExpansionFilePath();
            if (obbPath != null)
            {
                StartCoroutine(WaitForOBB());
            }
            else
            {
                Debug.LogError("DownloadOBB: External storage not available. App will probably crash now...");
                LoadNextSceneDelayed();
            }
        }

        protected IEnumerator WaitForOBB()
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(obbPath);
            if (mainPath == null)
            {
                Debug.Log("WaitForOBB: Fetching OBB now...");
                GooglePlayDownloader.FetchOBB();

                // Polls every half second with no limit, so the app stays in this scene until the
                // main file appears.
                do
                {
                    Debug.Log("WaitForOBB: Waiting...");
                    yield return new WaitForSeconds(0.5f);
                    mainPath = GooglePlayDownloader.GetMainOBBPath(obbPath);
                }
                while (mainPath == null);
            }

            Debug.Log("WaitForOBB: OBB in the pipe, 5 by 5.");
            LoadNextScene();
        }
    }
}
