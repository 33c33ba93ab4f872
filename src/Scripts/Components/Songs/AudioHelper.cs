/*
 * Holds two inspector-assigned lists of audio clips for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioHelper : MonoBehaviour {
	public List<AudioClip> audioClips = new List<AudioClip>();
	public List<AudioClip> melodyClips = new List<AudioClip>();
}
