/*
 * Each Play overload resolves its clips through SoundList and passes them to PlayClip. PlayClip
 * builds a pool of eight sources on first use and hands them out in turn. Volume is read from the
 * SoundLevel pref on every play.
 */
using System;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// One-shot sounds through a round-robin pool of sources under a persistent "SoundManager" object.
	/// </summary>
	public static class SoundManager
	{
		const int SOURCES_COUNT = 8;

		static AudioSource[] _sources;
		static int _nextSource;

		public static void Play(string name)
		{
			Play(name, Vector3.zero, true);
		}

		/// <summary>
		/// A name that is empty or not a SoundName plays nothing; a 2D sound plays at the manager.
		/// </summary>
		public static void Play(string name, Vector3 position, bool is2D)
		{
			// Enum.IsDefined with a string matches names only and is case-sensitive, so "click" or
			// "0" plays nothing.
			if (string.IsNullOrEmpty(name) || !Enum.IsDefined(typeof(SoundName), name))
			{
				return;
			}
			PlayClip(SoundList.GetClip((SoundName)Enum.Parse(typeof(SoundName), name)), position, is2D);
		}

		public static void Play(SoundName[] names, Vector3 position)
		{
			for (int i = 0; i < names.Length; i++)
			{
				PlayClip(SoundList.GetClip(names[i]), position, false);
			}
		}

		public static void PlayClick()
		{
			PlayClip(SoundList.GetClip(SoundName.Click), Vector3.zero, true);
		}

		public static float GetSoundLevel()
		{
			return PlayerPrefs.GetFloat("SoundLevel", 1f);
		}

		static void PlayClip(AudioClip clip, Vector3 position, bool is2D)
		{
			// The pool is rebuilt once its first source has been destroyed, because Unity's bool
			// test on a destroyed object is false.
			if (_sources == null || !_sources[0])
			{
				var manager = new GameObject("SoundManager");
				UnityEngine.Object.DontDestroyOnLoad(manager);
				_sources = new AudioSource[SOURCES_COUNT];
				for (int i = 0; i < SOURCES_COUNT; i++)
				{
					var source = new GameObject("Source" + i);
					source.transform.SetParent(manager.transform, false);
					_sources[i] = source.AddComponent<AudioSource>();
				}
			}
			var audio = _sources[_nextSource];
			// The index wraps modulo eight, so after source 7 comes 0 and a ninth overlapping
			// sound cuts off the first.
			_nextSource = (_nextSource + 1) % SOURCES_COUNT;
			audio.Stop();
			audio.clip = clip;
			audio.volume = GetSoundLevel();
			if (is2D)
			{
				audio.transform.localPosition = Vector3.zero;
			}
			else
			{
				audio.transform.position = position;
			}
			audio.Play();
		}
	}
}
