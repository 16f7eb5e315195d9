/*
 * Drives a story pet's animators. Eyes blink at random intervals while the object lives, mouths
 * play a talk state alongside the story voice-over, and a page-two animator plays on request.
 */
using System.Collections;
using System.Collections.Generic;
using PalacePets.Data;
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;

[RequireComponent(typeof(AudioSource))]
public class StoryAnimationPlayer : MonoBehaviour
{
    [Header("Page 1")]
    public Animator[] EyeRegions;
    public Animator[] MouthRegions;

    [Header("Page 2")]
    public Animator Page2Region;
    public string Page2RegionStateName;

    public string EyeRegionStateName = "blink";
    public string MouthRegionStateName = "talk";
    public Vector2 BlinkIntervalRange = new Vector2(1,4);

    private void Start()
    {
        StartCoroutine(Blink());
    }

    private IEnumerator Blink()
    {
        // BlinkIntervalRange holds the minimum seconds in x and the maximum in y. Each blink
        // starts a fresh coroutine for the next wait.
        yield return new WaitForSeconds(Random.Range(BlinkIntervalRange[0],BlinkIntervalRange[1]));
        for (int i = 0; i < EyeRegions.Length; i++)
        {
            EyeRegions[i].Play(EyeRegionStateName);
        }
        StartCoroutine(Blink());
    }

    /// <summary>
    /// Needs the AudioManager singleton to be a StoryAudioManager, or the cast throws. CloseMouth
    /// is passed as the onEnd callback.
    /// </summary>
    public void OpenMouth()
    {
        ((PalacePets.Audio.StoryAudioManager)Singleton<PalacePets.Audio.AudioManager>.Instance).PlayStoryPetVO(onEnd: CloseMouth);
        for (int i = 0; i < MouthRegions.Length; i++)
        {
            MouthRegions[i].Play(MouthRegionStateName,0,0.95f);
        }
    }

    private void CloseMouth()
    {
        for (int i = 0; i < MouthRegions.Length; i++)
        {
            MouthRegions[i].Play(MouthRegionStateName,0, 0);
            MouthRegions[i].Play("Idle");
        }
    }

    public void PlayPage2Anim()
    {
        // Starts the state only when layer 0 is not already in it, so repeated calls do not
        // restart it.
        if (!Page2Region.GetCurrentAnimatorStateInfo(0).IsName(Page2RegionStateName))
        {
            Page2Region.Play(Page2RegionStateName);
        }
    }
}
