/*
 * Holds an Inspector-assigned main music clip and an array of further music clips; the class has
 * no behaviour of its own.
 */
using UnityEngine;

namespace PalacePets.Audio
{
    public class MusicBank : MonoBehaviour
    {
        [SerializeField]
        public AudioClip acMainMusic;
        [SerializeField]
        public AudioClip[] MusicFiles;
    }
}
