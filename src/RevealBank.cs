/*
 * Inspector list of ready lines from which RevealAudioManager picks one at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class RevealBank : MonoBehaviour
{
    public List<AudioClip> ReadyDX;
}
