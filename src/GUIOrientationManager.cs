using System;
using UnityEngine;

public class GUIOrientationManager : SingletonMonoBehaviour<GUIOrientationManager>
{
	private static GUILayouterRotationType currentRotationType = GUILayouterRotationType.Both;

	public static event Action<GUILayouterRotationType> OnDeviceOrientationChanged;

	public static GUILayouterRotationType CurrentRotationType
	{
		get
		{
			if (currentRotationType == GUILayouterRotationType.Both)
			{
				currentRotationType = ScreenRotationType;
			}
			return currentRotationType;
		}
	}

	private static GUILayouterRotationType ScreenRotationType
	{
		get { return Screen.width > Screen.height ? GUILayouterRotationType.Landscape : GUILayouterRotationType.Portrait; }
	}

	private void Update()
	{
		if (ScreenRotationType != CurrentRotationType)
		{
			SetRotation(ScreenRotationType);
		}
	}

	public void RotateToLandscape()
	{
		SetRotation(GUILayouterRotationType.Landscape);
	}

	public void RotateToPortrait()
	{
		SetRotation(GUILayouterRotationType.Portrait);
	}

	private void SetRotation(GUILayouterRotationType rotationType)
	{
		if (currentRotationType != rotationType)
		{
			currentRotationType = rotationType;
			if (OnDeviceOrientationChanged != null)
			{
				OnDeviceOrientationChanged(rotationType);
			}
		}
	}
}
