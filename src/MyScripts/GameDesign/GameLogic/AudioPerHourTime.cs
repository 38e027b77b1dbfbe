/*
 * Plays ambient clips chosen by hour of day and season, fading between them. From two seconds
 * after Start, CheckRegionForAudio runs every two seconds and on each season-change event. It
 * reads the hour and season from the GameManager and picks a clip index from the hour thresholds.
 * When the index or the season differs from the last one played, a coroutine fades the volume to
 * zero, swaps in the clip and fades back up to maxVolume.
 */
using System.Collections;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	public class AudioPerHourTime : JokerBehaviour
	{
		#region INSPECTOR
		[SerializeField] AudioSource audioSource;
		[SerializeField] AudioSeasonData[] audioBySeason;

		[SerializeField] float volumeDamp=.01f;
		[SerializeField, Range(0,1)] float maxVolume=.7f;
			
		[SerializeField] float[] hoursToChange;
		[SerializeField, ReadOnly] int playingClipId=-1;
		[SerializeField, ReadOnly] float currentHour;
		[SerializeField, ReadOnly] Season currentSeason;
		[SerializeField, ReadOnly] int nextIdClip;
		#endregion

		#region MEMBERS
		Season _lastSeason;
		#endregion

		#region SETUP
		private void OnEnable()
		{
			TimeWeatherManager.OnSeasonChanged+= CheckWeather;
		}
		private void OnDisable()
		{
			TimeWeatherManager.OnSeasonChanged-= CheckWeather;
		}
		void Start()
		{
			if(audioSource == null)
			{
				audioSource = GetComponent<AudioSource>();
				
				if(audioSource == null)
				{
					Debug.LogError("ERROR: no audio source found!");
					return;
				}
			}
			audioSource.volume = maxVolume;
			// -99 matches no clip index, so the first check always starts a clip.
			playingClipId = -99;
			InvokeRepeating(nameof(CheckRegionForAudio), 2.0f, 2.0f);
		}

		void CheckWeather(Season seasonCheck)
		{
			if(_lastSeason!=seasonCheck)
			{
				_lastSeason = currentSeason;
				CheckRegionForAudio();
			}
		}
		#endregion

		#region GAMEPLAY
		void CheckRegionForAudio()
		{
			if(GameManager.Instance == null)
				return;
			currentHour = GameManager.Instance.GetCurrentTime;
			currentSeason = GameManager.Instance.GetCurrentSeason;

			// Thresholds are read in order, and the clip index is the first one above the current
			// hour. With {6,18,24}, hour 10 gives 1, and an hour at or past every threshold wraps
			// to 0. An empty array keeps the previous index.
			for (int i = 0; i < hoursToChange.Length; i++)
			{
				if(currentHour < hoursToChange[i])
				{
					nextIdClip = i;
					break;
				}

				if(i == hoursToChange.Length-1)
				{
					nextIdClip = 0;
				}
			}
			
			if(nextIdClip != playingClipId || currentSeason != _lastSeason)
			{
				playingClipId = nextIdClip;
				_lastSeason = currentSeason;
				// Play the next clip
				StartCoroutine(ChangeAudioSmoothly());
			}
		}
		#endregion

		#region COROUTINES
		IEnumerator ChangeAudioSmoothly()
		{
			// decrease audio
			while(audioSource.volume > 0)
			{
				// Each fixed step changes the volume by volumeDamp; with 0.7 and 0.01 a full fade
				// takes 70 steps.
				audioSource.volume -= volumeDamp;
			
				if(audioSource.volume<0)
					audioSource.volume = 0;
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForFixedUpdate();
            
			// The season's int value indexes audioBySeason and the threshold index picks the clip,
			// so entries must follow the Season enum order and each needs a clip for every
			// threshold.
			audioSource.clip = audioBySeason[(int)currentSeason].AmbienceClips[playingClipId];
			audioSource.Play();
            
			// increase volume
			while(audioSource.volume < maxVolume)
			{
				audioSource.volume += volumeDamp;
            
				if(audioSource.volume>=maxVolume)
					audioSource.volume = maxVolume;
                
				yield return new WaitForFixedUpdate();
			}
		}
		#endregion
	}

	[System.Serializable]
	public class AudioSeasonData
	{
		public Season seasonToPlayer;
		public AudioClip[] AmbienceClips;
	}
}
