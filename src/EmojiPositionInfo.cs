using System;
using UnityEngine;

[Serializable]
public class EmojiPositionInfo
{
	public Transform anchor;
	public bool isFree = true;
}
