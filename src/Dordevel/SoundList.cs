/*
 * Maps a SoundName to its AudioClip by a linear scan of the Sounds entries, and loads the asset on
 * the first lookup.
 */
using System;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// The clip of each SoundName, read once from Resources "SoundList".
	/// </summary>
	public class SoundList : ScriptableObject
	{
		public Entry[] Sounds;

		static SoundList _instance;

		public static AudioClip GetClip(SoundName name)
		{
			if (_instance == null)
			{
				_instance = Resources.Load<SoundList>("SoundList");
			}
			// With duplicate names the first entry wins, and no match returns null.
			for (int i = 0; i < _instance.Sounds.Length; i++)
			{
				if (_instance.Sounds[i].Name == name)
				{
					return _instance.Sounds[i].Clip;
				}
			}
			return null;
		}

		[Serializable]
		public class Entry
		{
			public SoundName Name;
			public AudioClip Clip;
		}
	}
}
