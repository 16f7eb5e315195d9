/*
 * Drives all audio in the decoration scene: looping tool effects, brush and treat one-shots, UI
 * sounds and the pet's spoken reactions. Start sets up the sources, loads the pet's dialogue bank
 * and plays an intro. Update then fires a generic reaction at random intervals. Every spoken line
 * goes through PlayDialogue, whose playingDialogue flag, set and cleared by the start and end
 * callbacks, drops new lines while one plays and opens or closes the pet's mouth. Bubble loops use
 * extra SFX sources from AudioSourceManager so they can overlap other effects; OnDestroy has those
 * sources destroyed.
 */
using PalacePets.Decoration;
using System.Collections.Generic;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Audio;
using UnityEngine;

namespace PalacePets.Audio
{
    public class DecorationAudioManager : AudioManager
    {
        /// <summary>
        /// The dialogue bank below is not assigned in the Inspector. LoadDialogue instantiates it
        /// from a prefab, so it stays null until Start has run.
        /// </summary>
        [SerializeField]
        private DecorationAudioBank DecorationBank;
        private DecorationBankDX dialogueBank;

        /// <summary>
        /// Set by PlayBrush and cleared by PlayBrushUp, so at most one brush-end clip plays per
        /// brush-start.
        /// </summary>
        private bool playedBrushStart = false;
        private bool playingDialogue = false;
        /// <summary>
        /// Bounds, in seconds, for the random wait between generic reactions. Float Random.Range
        /// can return either bound.
        /// </summary>
        [SerializeField]
        private float minGenericReactionInterval = 10;
        [SerializeField]
        private float maxGenericReactionInterval = 90;
        private float currentGenericReactionInterval;
        /// <summary>
        /// Starts at 0, so the first generic reaction fires once Time.timeSinceLevelLoad reaches
        /// the first interval.
        /// </summary>
        private float lastGenericReactionTime;

        /// <summary>
        /// Each reaction method rolls a fresh value in [0,1] and plays only if the roll is below
        /// its probability. At 1, nearly every call plays; only a roll of exactly 1 fails.
        /// </summary>
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float promptProbability = 1f;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float accessoryProbability = 1f;
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float bathProbability = 1f;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float brushProbability = 1f;
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float dryProbability = 1f;
        /// <summary>
        /// Has no initializer, so it is 0 unless set in the Inspector. A roll is never below 0, so
        /// completion reactions play only once this is raised.
        /// </summary>
        [Range(0.0f, 1.0f)]
        [SerializeField]
        private float doneProbability;
        /// <summary>
        /// Prompt lists by index, filled in LoadDialogue: 0 bath, 1 brush, 2 snack, 3 accessory.
        /// </summary>
        private List<List<AudioClip>> prompts;

        /// <summary>
        /// Cached extra sources, so each bubble loop reuses one source instead of cloning a new one
        /// on every play.
        /// </summary>
        private EventAudioSource bubbleSFXSmall;
        private EventAudioSource bubbleSFXBig;


        #region UI
        public void PlayHomeSelectUI()
        {
            PlayUISound("HomeSelect");
        }

        public void PlayStorySelectUI()
        {
            PlayUISound("StorySelect");
        }

        public void PlayRevealSelectUI()
        {
            PlayUISound("RevealSelect");
        }

        public void PlayToolSelectUI()
        {
            PlayUISound("ToolSelect");
        }

        public void PlayTrayUpUI()
        {
            PlayUISound("TrayUp");
        }

        /// <summary>
        /// Unlike the other UI sounds, plays through AudioSource.PlayClipAtPoint at the main
        /// camera. Unity creates a temporary source for this, so the clip does not use the UI
        /// source.
        /// </summary>
        public void PlayTrayDownUI()
        {
            AudioClip trayDown = uiBank.GetClip("TrayDown");
            AudioSource.PlayClipAtPoint(trayDown, Camera.main.transform.position);
        }

        #endregion

        #region Bubbles
        /// <summary>
        /// Creates an extra SFX source on first use and returns it, so the caller can cache it in
        /// the matching field; later calls reuse that source. Loop and clip are reassigned on every
        /// call before playing.
        /// </summary>
        private EventAudioSource PlayBubbles(AudioClip bubbleClip, EventAudioSource bubbleSFX)
        {
            if(bubbleSFX == null)
            {
                bubbleSFX = AudioSourceManager.Instance.DuplicateSFX();
            }
            bubbleSFX.audioSource.loop = true;
            bubbleSFX.audioSource.clip = bubbleClip;
            bubbleSFX.Play();
            return bubbleSFX;
        }

        public void PlayBubblesBig()
        {
            bubbleSFXBig = PlayBubbles(DecorationBank.BubblesBig, bubbleSFXBig);
        }

        public void PlayBubblesSmall()
        {
            bubbleSFXSmall = PlayBubbles(DecorationBank.BubblesSmall, bubbleSFXSmall);
        }

        private void StopBubbles(EventAudioSource bubbleSFX)
        {
            if(bubbleSFX != null)
            {
                bubbleSFX.audioSource.Stop();
            }
        }

        /// <summary>
        /// A Shampoo stops the big loop and a Soap stops the small one. Any other tool, including
        /// null, falls through both `as` checks and stops both loops.
        /// </summary>
        public void StopBubbles(PlacementTool parent)
        {
            Shampoo shampoo = parent as Shampoo;
            if (shampoo != null)
            {
                StopBubbles(bubbleSFXBig);
                return;
            }
            Soap soap = parent as Soap;
            if (soap != null)
            {
                StopBubbles(bubbleSFXSmall);
                return;
            }
            StopBubbles(bubbleSFXBig);
            StopBubbles(bubbleSFXSmall);
            Debug.Log("Found neither soap nor shampoo");
        }
        #endregion

        #region BlowDryer
        /// <summary>
        /// Switches the shared sfxSource to looping before the clip plays. Nothing in this class
        /// sets loop back to false.
        /// </summary>
        public void PlayDryerBig()
        {
            sfxSource.audioSource.loop = true;
            PlaySFXSound(DecorationBank.DryerBig);
        }

        public void PlayDryerSmall()
        {
            sfxSource.audioSource.loop = true;
            PlaySFXSound(DecorationBank.DryerSmall);
        }
        #endregion

        /// <summary>
        /// Shower, mist and scissor use the same looping pattern as the dryer methods.
        /// </summary>
        public void PlayShower()
        {
            sfxSource.audioSource.loop = true;
            PlaySFXSound(DecorationBank.Shower);
        }

        public void PlayMist()
        {
            sfxSource.audioSource.loop = true;
            PlaySFXSound(DecorationBank.Mist);
        }

        public void PlayScissor()
        {
            sfxSource.audioSource.loop = true;
            PlaySFXSound(DecorationBank.Scissor);
        }

        public void PlayBrush()
        {
            Debug.Log("Brush down");

            PlaySFXSound(DecorationBank.GetBrushStartVariation());
            playedBrushStart = true;
        }

        /// <summary>
        /// Plays an end variation only if a start has played since the last brush-up, so repeated
        /// up events with no down between them are silent.
        /// </summary>
        public void PlayBrushUp()
        {
            if(playedBrushStart)
            {
                AudioClip brushEnd = DecorationBank.GetBrushEndVariation();
                PlaySFXSound(brushEnd);
                playedBrushStart = false;
            }
        }

        /// <summary>
        /// Uses the array overload of PlayRandomSFX, which returns silently on an empty array where
        /// GetTreatBounceVar would throw.
        /// </summary>
        public void PlayRandomTreatBounce()
        {
            PlayRandomSFX(DecorationBank.BounceVariations);
        }

        #region Treat
        public void PlayTreatStart()
        {
            PlaySFXSound(DecorationBank.TreatStart);
        }

        public void PlayTreatEnd()
        {
            PlaySFXSound(DecorationBank.TreatEnd);
        }
        #endregion

        #region Accessory
        public void PlayRemoveAccessory()
        {
            PlaySFXSound(DecorationBank.AccessoryRemove);
        }

        public void PlayPlaceAccessory()
        {
            PlaySFXSound(DecorationBank.AccessoryPlace);
        }

        public void PlaySelectCostume()
        {
            PlaySFXSound(DecorationBank.AccessorySelect);
        }
        #endregion


        #region Dialogue

        public void PlayRandomIntro()
        {
            PlayRandomDialogue(dialogueBank.IntroStyling);
        }

        /// <summary>
        /// promptIndex must be 0 to 3, or the list index throws. Example: with promptProbability
        /// 0.6, a roll of 0.42 plays a random prompt and a roll of 0.75 plays nothing.
        /// </summary>
        public void PlayRandomPrompt(int promptIndex)
        {
            float roll = UnityEngine.Random.Range(0f, 1f);
            if (roll < promptProbability)
            {
                PlayRandomDialogue(prompts[promptIndex]);
            }
        }

        /// <summary>
        /// ReactAccessory also holds the ReactDone clips appended in LoadDialogue, so an accessory
        /// reaction may be a completion line.
        /// </summary>
        public void PlayRandomAccessoryReaction()
        {
            float roll = UnityEngine.Random.Range(0f, 1f);

            if (roll < accessoryProbability)
            {
                PlayRandomDialogue(dialogueBank.ReactAccessory);
                Debug.Log("Play Accessory");
            }
        }

        public void PlayRandomBathReaction()
        {
            float roll = UnityEngine.Random.Range(0f, 1f);
            if (roll < bathProbability)
            {
                PlayRandomDialogue(dialogueBank.ReactBath);
            }
        }

        public void PlayRandomBrushReaction()
        {
            float roll = UnityEngine.Random.Range(0f, 1f);

            if (roll < brushProbability)
            {
                PlayRandomDialogue(dialogueBank.ReactBrush);
            }
        }

        public void PlayRandomCompleteReaction()
        {
            float roll = UnityEngine.Random.Range(0f, 1f);

            if (roll < doneProbability)
            {
                PlayRandomDialogue(dialogueBank.ReactDone);
                Debug.Log("Play Done");
            }
        }

        public void PlayRandomDryReaction()
        {
            float roll = UnityEngine.Random.Range(0f, 1f);

            if (roll < dryProbability)
            {
                PlayRandomDialogue(dialogueBank.ReactDry);
            }
        }

        /// <summary>
        /// Generic, laugh and snack reactions have no probability roll. They still pass through
        /// PlayDialogue and are dropped while another line plays.
        /// </summary>
        public void PlayRandomGenericReaction()
        {
            PlayRandomDialogue(dialogueBank.ReactGeneric);
        }

        public void PlayRandomLaughReaction()
        {
            PlayRandomDialogue(dialogueBank.ReactLaugh);
        }

        public void PlayRandomSnackReaction()
        {
            PlayRandomDialogue(dialogueBank.ReactSnack);
        }
        #endregion

        /// <summary>
        /// Order matters: dialogueBank must exist before the intro plays and before any reaction
        /// method runs.
        /// </summary>
        protected override void Start()
        {
            SetSources();
            LoadDialogue(PetCode, GetLanguageCode());
            PlayRandomIntro();
            // Example: with bounds 10 and 90, an interval of 37 makes the first generic reaction
            // come at 37 s of level time.
            currentGenericReactionInterval = Random.Range(minGenericReactionInterval, maxGenericReactionInterval);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the flag and closes the mouth, so the mouth does not stay open if a line was
            // still playing. InstanceExists is checked because the singleton may already be gone
            // during teardown.
            EndDialogue();
            if(AudioSourceManager.InstanceExists)
            {
                AudioSourceManager.Instance.ClearExtraSFX();
            }
        }

        /// <summary>
        /// LoadBank returns the prefab for this pet, this language and the "Decoration" kind.
        /// Parenting the instance here means it is destroyed along with the manager.
        /// </summary>
        private void LoadDialogue(string petID, string language)
        {
            GameObject dxPrefab = LoadBank(petID, language, "Decoration");
            GameObject decorationBank = Instantiate(dxPrefab);
            decorationBank.transform.SetParent(transform);
            dialogueBank = decorationBank.GetComponent<DecorationBankDX>();
            // Appends to the instantiated bank's list, once per load.
            dialogueBank.ReactAccessory.AddRange(dialogueBank.ReactDone);
            // Insertion order fixes the meaning of each index that PlayRandomPrompt uses.
            prompts = new List<List<AudioClip>>();
            prompts.Add(dialogueBank.PromptBath);
            prompts.Add(dialogueBank.PromptBrush);
            prompts.Add(dialogueBank.PromptSnack);
            prompts.Add(dialogueBank.PromptAccessory);
        }

        /// <summary>
        /// Empty lists return silently. Int Random.Range excludes the maximum, so a Count of 4
        /// gives an index from 0 to 3.
        /// </summary>
        private void PlayRandomSFX(List<AudioClip> clipList)
        {
            if(clipList.Count == 0)
            {
                return;
            }
            AudioClip clip = clipList[Random.Range(0, clipList.Count)];
            PlaySFXSound(clip);
        }

        private void PlayRandomSFX(AudioClip[] clipList)
        {
            if (clipList.Length == 0)
            {
                return;
            }
            AudioClip clip = clipList[Random.Range(0, clipList.Length)];
            PlaySFXSound(clip);
        }

        /// <summary>
        /// Uses the same empty guard and uniform pick as PlayRandomSFX, but routes the clip through
        /// the dialogue gate.
        /// </summary>
        private void PlayRandomDialogue(List<AudioClip> clipList)
        {
            if(clipList.Count == 0)
            {
                return;
            }
            AudioClip clip = clipList[Random.Range(0, clipList.Count)];
            PlayDialogue(clip);
        }

        /// <summary>
        /// A request made while playingDialogue is true is dropped, not queued. StartDialogue and
        /// EndDialogue raise and lower the flag; they are passed to PlayDXSound as the start and
        /// end callbacks, so the flag spans the time between those callbacks.
        /// </summary>
        private void PlayDialogue(AudioClip dialogue)
        {
            if (playingDialogue)
            {
                return;
            }
            PlayDXSound(dialogue, StartDialogue, EndDialogue);
        }

        /// <summary>
        /// If no PetAnimationController exists, the mouth animation is skipped, but the flag is
        /// still set.
        /// </summary>
        private void StartDialogue()
        {
            playingDialogue = true;
            if(PetAnimationController.InstanceExists)
            {
                PetAnimationController.Instance.OpenMouth();
            }
        }

        private void EndDialogue()
        {
            playingDialogue = false;
            if (PetAnimationController.InstanceExists)
            {
                PetAnimationController.Instance.CloseMouth();
            }
        }

        private void Update()
        {
            HandleGenericReaction();
        }

        private void HandleGenericReaction()
        {
            // Example: a reaction at 20 s with an interval of 50 fires the next one at 70 s or
            // later, and a new interval is then drawn. The timer resets even when PlayDialogue
            // dropped the line because another was playing.
            if (Time.timeSinceLevelLoad >= lastGenericReactionTime + currentGenericReactionInterval)
            {
                PlayRandomGenericReaction();
                lastGenericReactionTime = Time.timeSinceLevelLoad;
                currentGenericReactionInterval = Random.Range(minGenericReactionInterval, maxGenericReactionInterval);
            }
        }
    }
}
