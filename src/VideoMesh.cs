using System;
using UnityEngine;

public class VideoMesh : MonoBehaviour
{
	[SerializeField]
	private float videoDuration = 5f;

	private float playTime;
	private bool isPlaying;

	public event Action OnVideoFinish;

	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	public float PlayTime
	{
		get { return playTime; }
	}

	public void StartVideo(bool fromHalf)
	{
		playTime = fromHalf ? videoDuration / 2f : 0f;
		isPlaying = true;
	}

	private void Update()
	{
		if (!isPlaying)
		{
			return;
		}
		playTime += Time.unscaledDeltaTime;
		if (playTime >= videoDuration)
		{
			playTime = videoDuration;
			isPlaying = false;
			if (OnVideoFinish != null)
			{
				OnVideoFinish();
			}
		}
	}
}
