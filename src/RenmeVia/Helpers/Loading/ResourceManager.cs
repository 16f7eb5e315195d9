/*
 * The resource manager the game uses by default: loads named assets through Resources and keeps
 * them until unloaded. An async load completes on the next frame unless it is cancelled first;
 * the instance lives on its own object that survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RenmeVia.Helpers.Loading
{
    public class ResourceManager : MonoBehaviour, IResourceManager
    {
        private static ResourceManager instance;

        private readonly Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();
        private readonly Dictionary<string, Coroutine> pendingLoads = new Dictionary<string, Coroutine>();

        public static ResourceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject holder = new GameObject("ResourceManager");
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<ResourceManager>();
                }
                return instance;
            }
        }

        public Object GetAsset(string resourceName)
        {
            Object asset;
            return loadedAssets.TryGetValue(resourceName, out asset) ? asset : null;
        }

        public void UnloadAsset(string resourceName)
        {
            CancelLoadItem(resourceName);
            loadedAssets.Remove(resourceName);
        }

        public void UnloadAllAssets()
        {
            foreach (string resourceName in new List<string>(pendingLoads.Keys))
            {
                CancelLoadItem(resourceName);
            }
            loadedAssets.Clear();
        }

        public void LoadAsset(string resourceName, bool async, Action<string, Object> onLoadComplete)
        {
            if (async && GetAsset(resourceName) == null)
            {
                CancelLoadItem(resourceName);
                pendingLoads[resourceName] = StartCoroutine(LoadNextFrame(resourceName, onLoadComplete));
                return;
            }
            Complete(resourceName, onLoadComplete);
        }

        private IEnumerator LoadNextFrame(string resourceName, Action<string, Object> onLoadComplete)
        {
            yield return null;
            pendingLoads.Remove(resourceName);
            Complete(resourceName, onLoadComplete);
        }

        private void Complete(string resourceName, Action<string, Object> onLoadComplete)
        {
            Object asset = GetAsset(resourceName);
            if (asset == null)
            {
                asset = Resources.Load(resourceName);
                if (asset == null)
                {
                    Debug.LogError("ResourceManager: could not load " + resourceName);
                }
                else
                {
                    loadedAssets[resourceName] = asset;
                }
            }
            if (onLoadComplete != null)
            {
                onLoadComplete(resourceName, asset);
            }
        }

        public void CancelLoadItem(string resourceName)
        {
            Coroutine pending;
            if (pendingLoads.TryGetValue(resourceName, out pending))
            {
                StopCoroutine(pending);
                pendingLoads.Remove(resourceName);
            }
        }
    }
}
