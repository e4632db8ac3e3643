using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundsManager : SingletonMonoBehaviour<SoundsManager>
{
	[Serializable]
	public class AudioItem
	{
		public string Name;
		public string[] ClipPaths;
		public float ClipLength;
		public float Volume = 1f;
		public bool Loop;
	}

	[Serializable]
	public class AudioCategory
	{
		public string Name;
		public float Volume = 1f;
		public List<AudioItem> AudioItems = new List<AudioItem>();
	}

	public class AudioBuffer
	{
		private readonly Dictionary<string, UnityEngine.Object> clips = new Dictionary<string, UnityEngine.Object>();

		public UnityEngine.Object GetClip(string path)
		{
			UnityEngine.Object clip;
			if (!clips.TryGetValue(path, out clip) || clip == null)
			{
				clip = Resources.Load(path);
				clips[path] = clip;
			}
			return clip;
		}

		public void UnloadAssets()
		{
			clips.Clear();
		}
	}

	[SerializeField] private List<AudioCategory> audioCategories = new List<AudioCategory>();
	[SerializeField] private float volume = 1f;

	private readonly AudioBuffer streamingAudioBuffer = new AudioBuffer();
	private readonly List<SoundObject> playingObjects = new List<SoundObject>();

	public List<AudioCategory> AudioCategories
	{
		get
		{
			return audioCategories;
		}
	}

	public AudioBuffer StreamingAudioBuffer
	{
		get
		{
			return streamingAudioBuffer;
		}
	}

	public float Volume
	{
		get
		{
			return volume;
		}
		set
		{
			volume = Mathf.Clamp01(value);
		}
	}

	public static SoundObject Play(string key)
	{
		return Instance.PlaySound(key, null, Vector3.zero);
	}

	public static SoundObject Play(string key, Transform parent)
	{
		return Instance.PlaySound(key, parent, Vector3.zero);
	}

	public static SoundObject Play(string key, Vector3 position)
	{
		return Instance.PlaySound(key, null, position);
	}

	public static bool IsPlaying(string key)
	{
		return GetPlayingAudioObjects(key, false).Length > 0;
	}

	public static SoundObject[] GetPlayingAudioObjects(string key, bool includePaused)
	{
		List<SoundObject> result = new List<SoundObject>();
		SoundsManager manager = InstanceIfExist;
		if (manager != null)
		{
			manager.playingObjects.RemoveAll(item => item == null);
			foreach (SoundObject soundObject in manager.playingObjects)
			{
				if (soundObject.Key == key && (includePaused || soundObject.IsPlaying))
				{
					result.Add(soundObject);
				}
			}
		}
		return result.ToArray();
	}

	public static void Stop(string key, float fadeOutTime)
	{
		foreach (SoundObject soundObject in GetPlayingAudioObjects(key, true))
		{
			soundObject.Stop(fadeOutTime);
		}
	}

	public static void Stop(string key, Transform parent, float fadeOutTime)
	{
		foreach (SoundObject soundObject in GetPlayingAudioObjects(key, true))
		{
			if (soundObject.transform.parent == parent)
			{
				soundObject.Stop(fadeOutTime);
			}
		}
	}

	public static void StopAllSounds(float fadeOutTime)
	{
		SoundsManager manager = InstanceIfExist;
		if (manager != null)
		{
			foreach (SoundObject soundObject in manager.playingObjects.ToArray())
			{
				if (soundObject != null)
				{
					soundObject.Stop(fadeOutTime);
				}
			}
		}
	}

	public static void SetCategoryVolume(string categoryName, float categoryVolume)
	{
		AudioCategory category = Instance.FindCategory(categoryName);
		if (category != null)
		{
			category.Volume = categoryVolume;
		}
	}

	public static float GetCategoryVolume(string categoryName)
	{
		AudioCategory category = Instance.FindCategory(categoryName);
		return category != null ? category.Volume : 0f;
	}

	public void RemoveSoundObject(SoundObject soundObject)
	{
		playingObjects.Remove(soundObject);
	}

	private AudioCategory FindCategory(string categoryName)
	{
		return audioCategories.Find(category => category.Name == categoryName);
	}

	private SoundObject PlaySound(string key, Transform parent, Vector3 position)
	{
		foreach (AudioCategory category in audioCategories)
		{
			AudioItem item = category.AudioItems.Find(audioItem => audioItem.Name == key);
			if (item != null)
			{
				UnityEngine.Object clip = item.ClipPaths != null && item.ClipPaths.Length > 0 ? streamingAudioBuffer.GetClip(item.ClipPaths.RandomObject()) : null;
				GameObject soundGameObject = new GameObject("Sound_" + key);
				soundGameObject.transform.SetParent(parent != null ? parent : transform, false);
				if (parent == null)
				{
					soundGameObject.transform.position = position;
				}
				SoundObject soundObject = soundGameObject.AddComponent<SoundObject>();
				soundObject.Initialize(key, category, item, clip);
				playingObjects.Add(soundObject);
				soundObject.Play(0f, 0f);
				return soundObject;
			}
		}
		CustomDebug.LogWarning("SoundsManager: no audio item with key " + key);
		return null;
	}
}
