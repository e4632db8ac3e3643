/*
 * Serializable shake preset: shake type, x and y curves, amplitude and duration.
 */
using UnityEngine;
using System;

[Serializable]
public struct CurvesForCameraShake
{
	public CameraShakeType CameraShakeType;
	public AnimationCurve xAnimationCurve;
	public AnimationCurve yAnimationCurve;
	public float amplitude;
	public float duration;
}
