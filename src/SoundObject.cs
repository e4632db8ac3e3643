using UnityEngine;

public class SoundObject : MonoBehaviour
{
	private SoundsManager.AudioCategory category;
	private SoundsManager.AudioItem item;
	private float playTime;
	private float delay;
	private float fadeOutTime;
	private float fadeOutElapsed;
	private bool isFadingOut;

	public string Key { get; private set; }
	public UnityEngine.Object Clip { get; private set; }
	public bool IsPlaying { get; private set; }

	public float ClipLength
	{
		get
		{
			return item != null ? item.ClipLength : 0f;
		}
	}

	public float Volume
	{
		get
		{
			float fade = isFadingOut && fadeOutTime > 0f ? 1f - fadeOutElapsed / fadeOutTime : 1f;
			float managerVolume = SoundsManager.InstanceIfExist != null ? SoundsManager.InstanceIfExist.Volume : 1f;
			return item.Volume * category.Volume * managerVolume * Mathf.Clamp01(fade);
		}
	}

	public void Initialize(string key, SoundsManager.AudioCategory category, SoundsManager.AudioItem item, UnityEngine.Object clip)
	{
		Key = key;
		Clip = clip;
		this.category = category;
		this.item = item;
	}

	public void Play(float delay, float startTime)
	{
		this.delay = delay;
		playTime = startTime;
		isFadingOut = false;
		IsPlaying = true;
	}

	public void Stop(float fadeOut)
	{
		if (fadeOut > 0f && IsPlaying)
		{
			isFadingOut = true;
			fadeOutTime = fadeOut;
			fadeOutElapsed = 0f;
			return;
		}
		Finish();
	}

	private void Update()
	{
		if (!IsPlaying)
		{
			return;
		}
		float deltaTime = Time.unscaledDeltaTime;
		if (delay > 0f)
		{
			delay -= deltaTime;
			return;
		}
		playTime += deltaTime;
		if (isFadingOut)
		{
			fadeOutElapsed += deltaTime;
			if (fadeOutElapsed >= fadeOutTime)
			{
				Finish();
			}
			return;
		}
		if (playTime >= ClipLength)
		{
			if (item != null && item.Loop)
			{
				playTime = ClipLength > 0f ? playTime % ClipLength : 0f;
			}
			else
			{
				Finish();
			}
		}
	}

	private void OnDestroy()
	{
		if (SoundsManager.InstanceIfExist != null)
		{
			SoundsManager.InstanceIfExist.RemoveSoundObject(this);
		}
	}

	private void Finish()
	{
		IsPlaying = false;
		if (SoundsManager.InstanceIfExist != null)
		{
			SoundsManager.InstanceIfExist.RemoveSoundObject(this);
		}
		Destroy(gameObject);
	}
}
