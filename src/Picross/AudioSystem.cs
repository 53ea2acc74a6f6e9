/*
 * Chooses which music plays in a scene and plays one-shot sound effects. At post-initialization it
 * picks the theme, the victory clip or a gameplay song from the palette and hands it to
 * AudioMusicTrackSystem. Each time the active music source finishes, it counts loops and moves to
 * the next palette song after SONG_REPEATS completions, storing the index in PlayerPrefs. Each
 * effect gets a spawned source under the "SoundEffects" object, and Update destroys it once it
 * stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Picross {
	public class AudioSystem : BaseSystem
	{
		private const int SONG_REPEATS = 2;

		[SerializeField]
		private AudioMixer mainMixer;

		[SerializeField]
		private bool isMainMenu;

		[SerializeField]
		private bool isVictory;

		private bool isPlaying;
		private int currentMusicIndex;
		private PicrossPalette palette;

		/// <summary>
		/// These are static so the static PlayEffect methods can reach them. They are set by
		/// initialize, which must run before any effect plays.
		/// </summary>
		private static Transform soundEffectsFolder;
		private static List<AudioSource> effectSources;
		private AudioMusicTrackSystem musicTracks;
		private int numberOfLoops;

		protected override void initialize() {
			if (isMainMenu) {
				currentMusicIndex = 0;
				PlayerPrefs.SetInt(Const.CURRENT_MUSIC_INDEX_PREF, 0);
			} else {
				currentMusicIndex = PlayerPrefs.GetInt(Const.CURRENT_MUSIC_INDEX_PREF, 0);						
			}

			musicTracks = GetComponent<AudioMusicTrackSystem>();
			effectSources = new List<AudioSource>();
			palette = Resources.Load<PicrossPalette>("Palette");
			soundEffectsFolder = GameObject.Find("SoundEffects").transform;
			GameEvents.OnMusicTrackCompleted += OnMusicTrackCompleted;
		}
		protected override void destructor() {
			GameEvents.OnMusicTrackCompleted -= OnMusicTrackCompleted;
		}
		protected override void postInitialize() {
			if (isMainMenu) {
				// Comparing clips lets the theme carry on uninterrupted when returning to the menu
				// instead of restarting.
				if (musicTracks.GetCurrentMusicClip() != palette.themeMusic) {
					musicTracks.PlayMusicClip(palette.themeMusic);
				}
			} else if (isVictory) {
				musicTracks.PlayMusicClipImmidietly(palette.victoryMusic);
			} else {
				// A gameplay song that is already playing carries on; only the theme is replaced
				// by the stored song.
				if (musicTracks.GetCurrentMusicClip() == palette.themeMusic) {
					musicTracks.PlayMusicClip(palette.musicTracks[currentMusicIndex]);
				}			
			}
		}

		private void OnMusicTrackCompleted() {
			if (isMainMenu) {
				return;
			}

			++numberOfLoops;

			// With SONG_REPEATS at 2, the first completion only counts to 1 and returns. The
			// second resets the count and advances, so each song plays twice.
			if (numberOfLoops < SONG_REPEATS) {
				return;
			}

			numberOfLoops = 0;

			++currentMusicIndex;

			// Wraps around: with three songs, index 2 advances to 3 and goes back to 0.
			if (currentMusicIndex >= palette.musicTracks.Count) {
				currentMusicIndex = 0;
			}

			PlayerPrefs.SetInt(Const.CURRENT_MUSIC_INDEX_PREF, currentMusicIndex);

			musicTracks.PlayMusicClip(palette.musicTracks[currentMusicIndex]);         
		}

        void Update()
        {
			// Walks backwards so that removing an entry does not skip the next one.
			for (int i = effectSources.Count - 1; i >= 0; --i) {
				AudioSource source = effectSources[i];
				if (!source.isPlaying) {
					effectSources.Remove(source);
					Destroy(source.gameObject);
				}
			}
        }

        public void SetVolume(float music, float soundEffects) {
            // The square root gives finer control at low slider values: 0 maps to -80, 0.25 to -40
            // and 1 to 0.
            mainMixer.SetFloat("musicVolume", -80 + 80 * Mathf.Pow(music, 0.5f));
            mainMixer.SetFloat("soundEffectsVolume", -80 + 80 * Mathf.Pow(soundEffects, 0.5f));
        }

		public static void PlayEffect(AudioClip clip, float volume = 1f)
		{
			GameObject soundEffectsSourceGameObject = Instantiate(Resources.Load<GameObject>("SoundEffectSource"));
			AudioSource soundEffectsSource = soundEffectsSourceGameObject.GetComponent<AudioSource>();
			soundEffectsSource.clip = clip;
			soundEffectsSource.volume = volume;
			soundEffectsSource.Play();

			effectSources.Add(soundEffectsSource);

			soundEffectsSourceGameObject.transform.SetParent(soundEffectsFolder);
			soundEffectsSourceGameObject.name = clip.name;
		}

		public static void PlayEffectDelayed(AudioClip clip, float volume, float delay)
		{
			GameObject soundEffectsSourceGameObject = Instantiate(Resources.Load<GameObject>("SoundEffectSource"));
			AudioSource soundEffectsSource = soundEffectsSourceGameObject.GetComponent<AudioSource>();
			soundEffectsSource.clip = clip;
			soundEffectsSource.volume = volume;
			soundEffectsSource.PlayDelayed(delay);

			effectSources.Add(soundEffectsSource);

			soundEffectsSourceGameObject.transform.SetParent(soundEffectsFolder);
			soundEffectsSourceGameObject.name = clip.name;
		}
	}
}
