/*
 * Serializable pairing of a Spine event name with an effect type and root transform.
 */
using Spine.Unity;
using System;
using UnityEngine;

[Serializable]
public struct EffectForEvent
{
	public Transform fxRoot;
	public EffectType effectType;
	[SpineEvent(dataField: "animationDataAsset")]
	public string eventName;
}
