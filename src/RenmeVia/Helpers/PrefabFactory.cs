/*
 * Instantiates prefabs once per run and keys each instance by prefab name in a static dictionary
 * shared by every factory. Awake first creates the common list. If a BuildConfig singleton exists,
 * it then creates the list for the current TargetPlatform, plus the Android list for GooglePlay,
 * Amazon and KindleFTU. Finally it destroys the factory's own object. A factory placed in several
 * scenes therefore only recreates prefabs whose earlier instance is missing or has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using RenmeVia.Helpers.Systems;

namespace RenmeVia.Helpers
{
    public class PrefabFactory : MonoBehaviour
    {
        public List<GameObject> prefabs;
        public List<GameObject> androidSpecificPrefabs;
        public List<GameObject> appleSpecificPrefabs;
        public List<GameObject> googlePlaySpecificPrefabs;
        public List<GameObject> amazonSpecificPrefabs;
        public List<GameObject> freeTimeSpecificPrefabs;

        /// <summary>
        /// Static, so entries outlive the factory that made them and are seen by later factories.
        /// </summary>
        protected static Dictionary<string, GameObject> createdObjects;

        protected virtual void Awake()
        {
            if(createdObjects == null)
            {
                createdObjects = new Dictionary<string, GameObject>();
            }

            foreach(GameObject prefab in prefabs)
            {
                TryCreatePrefab(prefab);
            }

            if(Singleton<BuildConfig>.InstanceExists)
            {
                TryCreatePlatformSpecificPrefabs();
            }

            Destroy(gameObject);
        }

        protected virtual void TryCreatePrefab(GameObject prefab)
        {
            GameObject existing = null;
            // A destroyed Unity object compares equal to null, so its stale entry is removed and
            // the prefab is instantiated again below.
            if(createdObjects.TryGetValue(prefab.name, out existing) && existing == null)
            {
                createdObjects.Remove(prefab.name);
            }

            // Prefabs sharing a name count as one: only the first of them is instantiated.
            if(!createdObjects.ContainsKey(prefab.name))
            {
                GameObject createdObject = Instantiate(prefab);
                createdObjects.Add(prefab.name, createdObject);
            }
        }

        protected virtual void TryCreatePlatformSpecificPrefabs()
        {
            TargetPlatform platform = Singleton<BuildConfig>.Instance.Platform;

            List<GameObject> platformPrefabs = null;

            switch(platform)
            {
            case TargetPlatform.iOS:
                platformPrefabs = appleSpecificPrefabs;
                break;

            case TargetPlatform.GooglePlay:
                platformPrefabs = googlePlaySpecificPrefabs;
                break;

            case TargetPlatform.Amazon:
                platformPrefabs = amazonSpecificPrefabs;
                break;

            case TargetPlatform.KindleFTU:
                platformPrefabs = freeTimeSpecificPrefabs;
                break;
            }

            foreach(GameObject prefab in platformPrefabs)
            {
                TryCreatePrefab(prefab);
            }

            // These three platforms also get the shared Android prefabs, created after their
            // store-specific ones; iOS gets none.
            if(platform == TargetPlatform.GooglePlay || platform == TargetPlatform.Amazon || platform == TargetPlatform.KindleFTU)
            {
                foreach(GameObject prefab in androidSpecificPrefabs)
                {
                    TryCreatePrefab(prefab);
                }
            }
        }

    }
}
