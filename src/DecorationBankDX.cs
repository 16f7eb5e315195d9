/*
 * Serialized lists of dialogue clips for the decoration scene. DecorationAudioManager instantiates
 * one per pet and language from a prefab, appends ReactDone to ReactAccessory, and plays a random
 * clip from whichever list a prompt or reaction needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationBankDX : MonoBehaviour
{
    //Pools
    public List<AudioClip> IntroStyling;
    public List<AudioClip> PromptBrush;
    public List<AudioClip> PromptBath;
    public List<AudioClip> PromptAccessory;
    public List<AudioClip> PromptSnack;
    public List<AudioClip> ReactAccessory;
    public List<AudioClip> ReactBrush;
    public List<AudioClip> ReactBath;
    public List<AudioClip> ReactDry;
    public List<AudioClip> ReactLaugh;
    public List<AudioClip> ReactDone;    
    public List<AudioClip> ReactSnack;
    public List<AudioClip> ReactGeneric;
}
