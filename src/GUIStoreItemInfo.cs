using System;
using UnityEngine;

[Serializable]
public struct GUIStoreItemInfo
{
	public GameObject animation;
	public StoreBuyButton button;
	public tk2dTextMesh priceTitle;
}
