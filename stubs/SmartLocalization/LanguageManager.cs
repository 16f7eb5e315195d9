/*
 * Stand-in for the SmartLocalization plugin: LanguageManager (a MonoBehaviour singleton made on
 * first use) and SmartCultureInfo. Languages are listed in <data>/Localization/cultures.txt
 * ("code<TAB>English name<TAB>native name"); each language's text is every "key=value" line of
 * the files in <data>/Localization/<code>/ ("\n" in a value is a line break). Textures and audio
 * clips of a language are Resources at "Localization/<code>/<key>".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    [Serializable]
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
        public bool isRightToLeft;

        public SmartCultureInfo() { }

        public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
            this.isRightToLeft = isRightToLeft;
        }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager instance;
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private List<SmartCultureInfo> cultures;

        public ChangeLanguageEventHandler OnChangeLanguage;

        public string defaultLanguage = "en";

        public static bool HasInstance { get { return instance != null; } }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    instance = go.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public static void SetDontDestroyOnLoad()
        {
            if (instance != null) DontDestroyOnLoad(instance.gameObject);
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public int NumberOfSupportedLanguages { get { return Cultures.Count; } }

        private static string Folder { get { return Path.Combine(Application.dataPath, "Localization"); } }

        private List<SmartCultureInfo> Cultures
        {
            get
            {
                if (cultures == null)
                {
                    string file = Path.Combine(Folder, "cultures.txt");
                    // Right-to-left is always false here, so a language such as Arabic or Hebrew
                    // is not flagged, unlike the real plugin, whose culture list marks such
                    // languages as right-to-left.
                    cultures = !File.Exists(file) ? new List<SmartCultureInfo>() : File.ReadAllLines(file)
                        .Select(l => l.Split('\t'))
                        .Where(p => p.Length >= 3)
                        .Select(p => new SmartCultureInfo(p[0], p[1], p[2], false))
                        .ToList();
                }
                return cultures;
            }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            SmartCultureInfo culture = Cultures.FirstOrDefault(c => c.languageCode == defaultLanguage);
            if (culture != null) Load(culture);
        }

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        private void Load(SmartCultureInfo culture)
        {
            texts.Clear();
            string dir = Path.Combine(Folder, culture.languageCode);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq <= 0 || line.StartsWith("#")) continue;
                        texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
                    }
                }
            }
            CurrentlyLoadedCulture = culture;
            EngineHost.Print("language", "loaded " + culture.englishName + " (" + culture.languageCode + "), " + texts.Count + " texts");
        }

        public List<SmartCultureInfo> GetSupportedLanguages() { return Cultures.ToList(); }

        public List<string> GetAllKeys() { return texts.Keys.ToList(); }

        public bool IsCultureSupported(string languageCode) { return Cultures.Any(c => c.languageCode == languageCode); }

        public bool IsCultureSupported(SmartCultureInfo culture) { return culture != null && IsCultureSupported(culture.languageCode); }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string english = Application.systemLanguage.ToString();
            return Cultures.FirstOrDefault(c => c.englishName == english);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo == null) return;
            ChangeLanguage(cultureInfo.languageCode);
        }

        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = Cultures.FirstOrDefault(c => c.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogError("LanguageManager: the language " + languageCode + " is not supported");
                return;
            }
            Load(culture);
            OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            if (key != null && texts.TryGetValue(key, out string value)) return value;
            return null;
        }

        public bool HasKey(string key) { return key != null && texts.ContainsKey(key); }

        private T LoadAsset<T>(string key) where T : UnityEngine.Object
        {
            if (CurrentlyLoadedCulture == null || key == null) return null;
            return Resources.Load<T>("Localization/" + CurrentlyLoadedCulture.languageCode + "/" + key);
        }

        public Texture GetTexture(string key) { return LoadAsset<Texture>(key); }
        public AudioClip GetAudioClip(string key) { return LoadAsset<AudioClip>(key); }
        public GameObject GetPrefab(string key) { return LoadAsset<GameObject>(key); }
        public Font GetFont(string key) { return LoadAsset<Font>(key); }
        public TextAsset GetTextAsset(string key) { return LoadAsset<TextAsset>(key); }
    }
}
