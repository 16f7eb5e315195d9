using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/* base class for all prefabs containing audio assets */
namespace PalacePets.Audio
{
    public class AudioBank : MonoBehaviour
    {
        public AudioClip[] SFX;

        [SerializeField]
        private List<AudioClipModel> clips;

        public AudioClip GetClip(string key)
        {
            // If clips is null or empty then return
            if(clips == null || clips.Count == 0)
            {
                return null;
            }
            // Filter the clip list to only clips with the matching key
            var filtered = clips.SingleOrDefault(m => m.Key == key);
            // If filtered contains no entries, return
            if(filtered == null)
            {
                return null;
            }
            // Returns the AudioClip of the matching entry
            return filtered.Clip;
        }
    }

    [Serializable]
    public class AudioClipModel
    {
        public string Key;
        public AudioClip Clip;
    }
}
