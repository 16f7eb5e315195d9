/*
 * The first scene: AppEntry, and a PrefabFactory whose prefab lists hold the persistent
 * managers, their serialized fields read from Assets/Settings.
 */
using System.Collections.Generic;
using PalacePets.Audio;
using PalacePets.IAP;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Audio;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.Logic;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.Audio;

namespace Player.Scenes
{
    /// <summary>
    /// Collects the persistent manager prefabs and builds the StartUp scene, whose PrefabFactory
    /// receives copies of those lists.
    /// </summary>
    public static class StartUp
    {
        /// <summary>The persistent managers, in the order they must wake. The core ones come
        /// first; other areas' [Assets] methods add theirs.</summary>
        public static readonly List<GameObject> Managers = new List<GameObject>();
        /// <summary>
        /// Both start empty; the scene hands copies of them to the factory's Android and Google
        /// Play lists.
        /// </summary>
        public static readonly List<GameObject> AndroidManagers = new List<GameObject>();
        public static readonly List<GameObject> GooglePlayManagers = new List<GameObject>();

        /// <summary>
        /// Builds a prefab carrying one component of type T; when a settings name is given, the
        /// component is passed to Settings.Apply with it, and otherwise it keeps its defaults.
        /// </summary>
        private static GameObject Manager<T>(string name, string settings = null) where T : Component
        {
            return B.Prefab(name, go =>
            {
                T c = go.AddComponent<T>();
                if (settings != null) Settings.Apply(c, settings);
            });
        }

        [Assets]
        private static void Register()
        {
            // Inserting at index 0 puts the core managers ahead of anything other areas have
            // already added, and later Add calls land after them, so the core ones lead unless
            // something else also inserts at the front.
            Managers.InsertRange(0, new[]
            {
                Manager<BuildConfig>("BuildConfig", "BuildConfig"),
                Manager<Device>("PlatformHelper"),
                Manager<AssetBundleCatalogue>("AssetBundleCatalogue", "AssetBundleCatalogue"),
                Manager<PetSuite>("PetSuite", "PetSuite"),
                Manager<GameManager>("GameManager"),
                Manager<LanguageDetector>("LanguageDetector"),
                Manager<LanguageManagerInitializer>("LanguageManagerInitializer"),
                Manager<IAPManager>("IAPManager", "IAPManager"),
                Manager<PetBundleManager>("PetBundleManager"),
                Manager<TransitionManager>("TransitionManager"),
                Manager<SceneRelay>("SceneRelay"),
                Manager<PopupController>("PopupController"),
                AudioSources(),
                B.Prefab("Settings", go =>
                {
                    // Preferences and settings share one prefab, so they are created together.
                    go.AddComponent<PreferencesManager>();
                    go.AddComponent<SettingsManager>();
                })
            });
        }

        /// <summary>The audio sources of the game, each on its mixer group.</summary>
        private static GameObject AudioSources()
        {
            // One mixer is made per call and captured by the prefab lambda, so all four groups
            // below share it.
            var mixer = new AudioMixer { name = "MainMixer" };
            return B.Prefab("AudioSourceManager", go =>
            {
                AudioSourceManager manager = go.AddComponent<AudioSourceManager>();
                B.Set(manager, "mainMixer", mixer);
                // The same string names the child, its mixer group and the manager member passed
                // to B.Set, so those three names must stay in step.
                foreach (string source in new[] { "SFX", "DX", "UI" })
                {
                    GameObject child = B.Go(source, go.transform);
                    child.AddComponent<AudioSource>().outputAudioMixerGroup = new AudioMixerGroup { name = source, audioMixer = mixer };
                    // Turned off so that no source plays when the prefab is spawned.
                    child.GetComponent<AudioSource>().playOnAwake = false;
                    B.Set(manager, source, child.AddComponent<EventAudioSource>());
                }
                // Music gets its own looping MX source, assigned to manager.MX directly rather
                // than through a named member.
                AudioSource music = B.Go<AudioSource>("MX", go.transform);
                music.loop = true;
                music.playOnAwake = false;
                music.outputAudioMixerGroup = new AudioMixerGroup { name = "MX", audioMixer = mixer };
                manager.MX = music;
            });
        }

        [Scene("StartUp")]
        private static void Build()
        {
            AppEntry entry = B.Go<AppEntry>("AppEntry");
            // The scene to load next comes from Program.FirstScene, after a 0.5 second delay and
            // with multi-touch off.
            B.Set(entry, "nextScene", Program.FirstScene);
            B.Set(entry, "loadDelay", 0.5f);
            B.Set(entry, "allowMultiTouchInput", false);

            PrefabFactory factory = B.Go<PrefabFactory>("PrefabFactory");
            // Each list is copied when the scene is built, so managers added to Managers after
            // this point don't reach this factory.
            factory.prefabs = new List<GameObject>(Managers);
            factory.androidSpecificPrefabs = new List<GameObject>(AndroidManagers);
            factory.googlePlaySpecificPrefabs = new List<GameObject>(GooglePlayManagers);
            // The Apple, Amazon and FreeTime lists are set to new empty lists.
            factory.appleSpecificPrefabs = new List<GameObject>();
            factory.amazonSpecificPrefabs = new List<GameObject>();
            factory.freeTimeSpecificPrefabs = new List<GameObject>();
        }
    }
}
