/*
 * Plays music through two AudioSources that are children of a persistent "MusicSource" object, so
 * music keeps going across scene loads. A new clip goes to the current source if that source is
 * idle. Otherwise the other source takes the clip and its mixer snapshot is transitioned to, which
 * cross-fades between the two. The index of the active source is kept in PlayerPrefs. Update
 * restarts finished sources and reports a completed loop of the active one through GameEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Picross {
	public class AudioMusicTrackSystem : BaseSystem
	{
		[SerializeField]
		private List<MusicTrack> tracks;

		private int currentTrack;

        protected override void initialize() {
			currentTrack = PlayerPrefs.GetInt(Const.CURRENT_TRACK_PREF, 0);

			GameObject musicManager = GameObject.Find("MusicSource");
			if (musicManager == null) {
				// A freshly created MusicSource has nothing playing, so the index stored for an
				// earlier object is reset to 0.
				currentTrack = 0;
				PlayerPrefs.SetInt(Const.CURRENT_TRACK_PREF, 0);

				musicManager = GameObject.Instantiate(Resources.Load<GameObject>("MusicSource"));
				musicManager.name = "MusicSource";

				GameObject.DontDestroyOnLoad(musicManager);
			}

			// The tracks list needs at least two entries, matched in order to the first two
			// children.
			tracks[0].audioSource = musicManager.transform.GetChild(0).GetComponent<AudioSource>();          
			tracks[1].audioSource = musicManager.transform.GetChild(1).GetComponent<AudioSource>();

			// Sources already playing from a previous scene are marked started, so Update keeps
			// looping them.
			if (tracks[0].audioSource.isPlaying) {
				tracks[0].trackStarted = true;
			}

			if (tracks[1].audioSource.isPlaying) {
				tracks[1].trackStarted = true;
			}
        }

		void Update()
		{
			for (int i = 0; i < tracks.Count; ++i) {
				MusicTrack track = tracks[i];

				if (!track.trackStarted) {
					continue;
				}

				if (!track.audioSource.isPlaying) {
					// Only the active source reports completion, which AudioSystem counts to
					// change songs; the other source is just restarted.
					if (i == currentTrack) {
						track.audioSource.Play();
						GameEvents.fireMusicTrackCompleted();
					} else {
						track.audioSource.Play();
					}
				}
			}
		}

		public AudioClip GetCurrentMusicClip() {
			return tracks[currentTrack].audioSource.clip;
		}
		public void PlayMusicClip(AudioClip clip) {
			if (tracks[currentTrack].audioSource.isPlaying) {
				currentTrack = GetNextTrack();
				PlayerPrefs.SetInt(Const.CURRENT_TRACK_PREF, currentTrack);
				// TransitionTo takes seconds, so the cross-fade lasts 15 seconds.
				tracks[currentTrack].trackSnapshot.TransitionTo(15f);
			}

			tracks[currentTrack].trackStarted = true;
			tracks[currentTrack].audioSource.clip = clip;
			tracks[currentTrack].audioSource.Play();
		}
		public void PlayMusicClipImmidietly(AudioClip clip) {
			if (tracks[currentTrack].audioSource.isPlaying) {
				currentTrack = GetNextTrack();
				PlayerPrefs.SetInt(Const.CURRENT_TRACK_PREF, currentTrack);

				tracks[currentTrack].trackSnapshot.TransitionTo(0f);
			}

			tracks[currentTrack].trackStarted = true;
			tracks[currentTrack].audioSource.clip = clip;
			tracks[currentTrack].audioSource.Play();
		}

		private int GetNextTrack() {
			return currentTrack == 0? 1 : 0;
		}

		[Serializable]
		private class MusicTrack
		{
			public bool trackStarted;
			public AudioSource audioSource;
			public AudioMixerSnapshot trackSnapshot;
		}
	}
}
