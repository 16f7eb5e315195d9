/*
 * Language-specific bank of pet-name clips. It builds a lookup from the clips' names, keyed by the
 * pet code that the managers pass in, and also holds a separate voice-over clip for the pet-select
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PalacePets.Audio
{
    public class PetSelectAudioBank : MonoBehaviour
    {
        public Dictionary<string, AudioClip> PetDictionary
        {
            get { return petDictionary; }
        }

        [SerializeField]
        private AudioClip[] petClips;
        private Dictionary<string, AudioClip> petDictionary;
        public AudioClip PetSelectVO;

        // Built in Awake, so a bank just instantiated can be looked up in the same frame.
        private void Awake()
        {
            petDictionary = new Dictionary<string, AudioClip>();
            PopulateDictionary();
        }

        private void PopulateDictionary()
        {
            // The key is the clip name with every "name_" removed, so a clip named name_cat gives
            // the key cat. Two clips that produce the same key make Add throw ArgumentException.
            for (int i = 0; i < petClips.Length; i++)
            {
                string petName = petClips[i].name.Replace("name_", String.Empty);
                petDictionary.Add(petName, petClips[i]);
            }
        }
    }
}
