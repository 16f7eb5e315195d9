/*
 * Three audio states for events: Inactive, SetToPlay and Playing.
 */
using RenmeVia.Helpers;
using UnityEngine;

namespace RenmeVia.Helpers.Audio
{
	public enum EventAudioState
	{
		Inactive,
		SetToPlay,
		Playing
	}
}
