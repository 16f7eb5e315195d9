/*
 * Story clips for one pet and language: page narration keyed by page text, and pet voice lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryModeAudioBank : MonoBehaviour
{
    public List<AudioClip> StoryVO;
    public List<AudioClip> PetDX;
    public Dictionary<string, AudioClip> storyAudioDictionary;

    // Use this for initialization
    public void Start ()
    {
        storyAudioDictionary = new Dictionary<string, AudioClip>();
        populateDictionary();
	}

    private void populateDictionary()
    {
        for (int i = 0; i < StoryVO.Count; i++)
        {
            // Dropping the first 13 characters of each clip name forms the key, so names need at
            // least 13 characters and the remainder must equal the page number's text. Duplicate
            // keys make Add throw.
            string pageName = StoryVO[i].name.Remove(0, 13);

            storyAudioDictionary.Add(pageName, StoryVO[i]);
        }
    }

    /// <summary>
    /// Always returns the first clip, so PetDX must be non-empty.
    /// </summary>
    public AudioClip GetPetDX()
    {
        
        AudioClip petVoice = PetDX[0];        

        return petVoice;
    }

}
