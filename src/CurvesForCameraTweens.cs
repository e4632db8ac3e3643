/*
 * Serializable pairing of a camera tween type with its animation curve.
 */
using System;
using UnityEngine;

[Serializable]
public struct CurvesForCameraTweens
{
	public CameraTweenType CameraTweenType;
	public AnimationCurve AnimationCurve;
}
