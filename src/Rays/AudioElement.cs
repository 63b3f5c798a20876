/*
 * Serializable entry that pairs an AudioTracks type with candidate clips. GetAudioClip returns a
 * single clip directly, logs and returns null when none are set, and otherwise picks one
 * uniformly, since integer Random.Range excludes Count.
 */
using System.Collections.Generic;
using UnityEngine;
 
 namespace Rays
 {
 	[System.Serializable]
 	public class AudioElement
 	{
 		public AudioTracks type;
 		public List<AudioClip> possibleAudios;
 		public AudioSource audioSource;
 
 		public AudioClip GetAudioClip()
 		{
 			if (possibleAudios.Count == 1)
 			{
 				return possibleAudios[0];
 			} else if (possibleAudios.Count == 0)
 			{
 				Debug.Log("Audio element badly configured.");
 				return null;
 			}
 			return GetRandomAudioClip();
 		}
 
 		AudioClip GetRandomAudioClip()
		 {
			int numStep = Random.Range(0,possibleAudios.Count);

			return possibleAudios[numStep];
 		}
 	}
 }
