/*
 * Plays music, UI, sound-effect and dialogue audio through four sources taken from the
 * AudioSourceManager singleton, with clips picked from serialized AudioBank and MusicBank
 * components. Start assigns the sources with SetSources and then starts the main music. The Play
 * and Stop methods afterwards work on those cached sources, so SetSources must run before them. A
 * missing music bank is loaded from the MusicBank prefab under Resources. OnDestroy stops dialogue
 * and any looping effect and clears the event callbacks on the sources.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Audio;
using PalacePets.Management;
using PalacePets.Loading;
using SmartLocalization;

namespace PalacePets.Audio
{
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Banks set in the Inspector; the key-based PlayUISound reads uiBank, while the
        /// index-based overloads take their bank as an argument.
        /// </summary>
        [SerializeField]
        protected AudioBank uiBank;
        [SerializeField]
        protected AudioBank sfxBank;
        [SerializeField]
        protected AudioBank dxBank;
        //Audio Manager Classes depends on EventAudioSource and EventSystemManager, not drop in ready by itself
        protected EventAudioSource uiSource;
        protected EventAudioSource sfxSource;
        protected EventAudioSource dxSource;
        //MX
        [SerializeField]
        protected MusicBank musicBank;
        /// <summary>
        /// Music source; it stays null until SetSources copies AudioSourceManager's MX source, and
        /// PlayMusic checks for that before using it.
        /// </summary>
        AudioSource MusicPlayer;
        public string PetCode
        {
            get
            {
                // Falls back to PetSuite's default pet when GameManager has no current pet, so a
                // code is still returned before a pet is chosen.
                var pet = Singleton<GameManager>.Instance.CurrentPet;
                if (pet == null)
                {
                    pet = RenmeVia.Helpers.Singleton<PalacePets.Pets.PetSuite>.Instance.DefaultPet;
                }
                return pet.Identifier;
            }
        }
        protected virtual void Start()
        {
            SetSources();
            PlayMusic();
        }
        /// <summary>
        /// Starts the main track. If MusicPlayer is not assigned yet, it calls SetSources and tries
        /// again; if no music bank exists, it loads one and tries again.
        /// </summary>
        public void PlayMusic()
        {
            if (MusicPlayer != null)
            {
                // In the Splash and ParentPortal scenes, music that is already playing keeps
                // running. In any other scene, or when nothing is playing, the main track restarts
                // from the beginning.
                if (SceneManager.LastLoadedSceneName == "Splash" ||
                   SceneManager.LastLoadedSceneName == "ParentPortal")
                {
                    if (MusicPlayer.isPlaying)
                    {
                        return;
                    }
                }
                if (CheckBankLoaded(musicBank))
                {
                    MusicPlayer.clip = musicBank.acMainMusic;
                    MusicPlayer.Play();
                }
                else
                {
                    LoadMusicBank();
                    PlayMusic();
                }
            }
            else
            {
                SetSources();
                PlayMusic();
            }
        }
        /// <summary>
        /// Picks a track from musicBank.MusicFiles by pet code and plays it; an unlisted or null
        /// code falls to the default case and gets the main music.
        /// </summary>
        public void PlayMusic(string petCode)
        {
            if (musicBank != null)
            {
                // Several codes share one entry, for example "da", "gl", "me", "su" and "sd" all
                // use index 8. The highest index used is 11, so MusicFiles needs at least twelve
                // clips.
                switch (petCode)
                {
                    case "ba":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[9];
                            break;
                        }
                    case "bi":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[1];
                            break;
                        }
                    case "bm":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[0];
                            break;
                        }
                    case "da":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[8];
                            break;
                        }
                    case "gl":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[8];
                            break;
                        }
                    case "la":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[7];
                            break;
                        }
                    case "ma":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[11];
                            break;
                        }
                    case "me":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[8];
                            break;
                        }
                    case "nu":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[0];
                            break;
                        }
                    case "pe":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[5];
                            break;
                        }
                    case "po":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[10];
                            break;
                        }
                    case "ro":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[5];
                            break;
                        }
                    case "se":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[11];
                            break;
                        }
                    case "sl":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[1];
                            break;
                        }
                    case "su":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[8];
                            break;
                        }
                    case "sd":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[8];
                            break;
                        }
                    case "sw":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[2];
                            break;
                        }
                    case "ta":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[7];
                            break;
                        }
                    case "wi":
                        {
                            MusicPlayer.clip = musicBank.MusicFiles[10];
                            break;
                        }
                    default:
                        {
                            MusicPlayer.clip = musicBank.acMainMusic;
                            break;
                        }
                }
                MusicPlayer.Play();
            }
            else
            {
                // With no music bank present, the bank is loaded from Resources and the method
                // retries with the same code.
                LoadMusicBank();
                PlayMusic(petCode);
            }
        }
        /// <summary>
        /// Turns off looping on the SFX source. With stopImmediately true it also stops playback;
        /// with false the current pass of the clip plays out and then ends. A non-looping sound is
        /// left alone either way.
        /// </summary>
        public void GeneralSFXLoopStop(bool stopImmediately = true)
        {
            // Returns quietly when the sources are not assigned yet, so this can be called before
            // SetSources.
            if (sfxSource == null || sfxSource.audioSource == null)
            {
                return;
            }
            if (sfxSource.audioSource.loop)
            {
                Debug.Log("Stop SFX");
                sfxSource.audioSource.loop = false;

                if (stopImmediately)
                {
                    sfxSource.audioSource.Stop();
                }
            }
        }
        public void GeneralDXStop()
        {
            if (dxSource == null || dxSource.audioSource == null)
            {
                return;
            }
            dxSource.audioSource.Stop();
        }
        /// <summary>
        /// Returns the language code for dialogue audio. A saved "selectedLanguage" PlayerPrefs
        /// value overrides the loaded culture, and any code starting with "en" is folded to "en":
        /// "en-GB" becomes "en" while "fr" stays "fr".
        /// </summary>
        protected string GetLanguageCode()
        {
            var _code = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

            if (PlayerPrefs.HasKey("selectedLanguage"))
            {
                _code = PlayerPrefs.GetString("selectedLanguage");
            }
            if (_code.StartsWith("en"))
            {
                _code = "en";
            }
            return _code;
        }
        /// <summary>
        /// Loads a pet's dialogue audio prefab for the given scene and language through
        /// PetBundleManager.
        /// </summary>
        protected GameObject LoadBank(string petID, string language, string sceneName)
        {
            return PetBundleManager.LoadDXAudioPrefab<GameObject>(petID, sceneName, language);
        }
        /// <summary>
        /// Instantiates the MusicBank prefab from Resources, parents it under this object so it is
        /// destroyed with the manager, and caches its MusicBank component.
        /// </summary>
        void LoadMusicBank()
        {
            GameObject tmp = Instantiate(Resources.Load<GameObject>("MusicBank"));
            tmp.transform.SetParent(transform);
            musicBank = tmp.GetComponent<MusicBank>();
        }
        /// <summary>
        /// Calls the base first, then stops dialogue and any looping effect, and removes the event
        /// callbacks registered on all three sources.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            GeneralDXStop();
            GeneralSFXLoopStop();
            uiSource.ClearEvents();
            dxSource.ClearEvents();
            sfxSource.ClearEvents();
        }

        protected void UnloadBank(AudioBank bankName)
        {
            // Destroys the whole GameObject holding the bank, not only the AudioBank component.
            Destroy(bankName.gameObject);
        }

        /// <summary>
        /// Unity's overloaded null check treats a destroyed bank as not loaded. A bank passed to
        /// UnloadBank reads as unloaded once the destroy completes at the end of the frame.
        /// </summary>
        protected bool CheckBankLoaded(AudioBank bankName)
        {
            if (bankName != null)
            {
                return true;
            }
            return false;
        }
        protected bool CheckBankLoaded(MusicBank bankName)
        {
            if (bankName != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Plays the uiBank clip stored under the key. AudioBank.GetClip returns null when the key
        /// is absent and throws when two entries share it, so keys must be unique.
        /// </summary>
        protected void PlayUISound(string key, System.Action OnStart = null, System.Action OnEnd = null)
        {
            uiSource.audioSource.clip = uiBank.GetClip(key);
            uiSource.Play(OnStart, OnEnd);
        }

        /// <summary>
        /// Plays the clip at once by forwarding a zero delay.
        /// </summary>
        protected void PlayUISound(AudioBank abName, int UISoundIndex, System.Action OnStart = null, System.Action OnEnd = null)
        {
            PlayUISound(abName, UISoundIndex, 0,
                        OnStart, OnEnd);
        }
        protected void PlayUISound(AudioBank abName,
                                         int UISoundIndex, float delay,
                                         System.Action OnStart = null, System.Action OnEnd = null)
        {
            // Plays only when the given bank exists, and the index must fall inside that bank's
            // SFX array.
            if (CheckBankLoaded(abName))
            {
                uiSource.audioSource.clip = abName.SFX[UISoundIndex];
                uiSource.PlayDelayed(delay, OnStart, OnEnd);
            }
            else
            {

            }
        }
        protected void PlaySFXSound(AudioClip SFXSound, System.Action OnStart = null, System.Action OnEnd = null)
        {
            PlaySFXSound(SFXSound, 0,
                        OnStart, OnEnd);
        }
        protected void PlaySFXSound(AudioClip SFXSound,
                                          float delay,
                                          System.Action OnStart = null, System.Action OnEnd = null)
        {
            // The SFX source holds one clip at a time, so each call swaps in the new clip before
            // playing it with the given delay and callbacks.
            sfxSource.audioSource.clip = SFXSound;
            sfxSource.PlayDelayed(delay, OnStart, OnEnd);
        }
        protected void PlayDXSound(AudioClip DXSound, System.Action OnStart = null, System.Action OnEnd = null)
        {
            PlayDXSound(DXSound, 0,
                        OnStart, OnEnd);
        }
        protected void PlayDXSound(AudioClip DXSound,
                                         float delay,
                                         System.Action OnStart = null, System.Action OnEnd = null)
        {
            // Skips only when the same clip is already playing, so a repeated request does not
            // restart a line in progress. A different clip, or the same clip after it has
            // finished, plays.
            if (dxSource.audioSource.clip != DXSound ||
                (dxSource.audioSource.clip == DXSound &&
                !dxSource.audioSource.isPlaying))
            {
                dxSource.audioSource.clip = DXSound;
                dxSource.PlayDelayed(delay, OnStart, OnEnd);
            }
        }
        /// <summary>
        /// Start calls this, and PlayMusic calls it again while MusicPlayer is still null.
        /// </summary>
        protected void SetSources()
        {
            dxSource = AudioSourceManager.Instance.DX;
            uiSource = AudioSourceManager.Instance.UI;
            sfxSource = AudioSourceManager.Instance.SFX;
            MusicPlayer = AudioSourceManager.Instance.MX;
        }
        public void PlayTapSFX()
        {
            // Plays the uiBank clip stored under the key "TapSFX".
            PlayUISound("TapSFX");
        }
    }
}
