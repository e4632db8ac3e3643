using System;
using UnityEngine;

[Serializable]
public class AssetLink
{
	[SerializeField] private string assetPath;

	[NonSerialized] private UnityEngine.Object cachedAsset;

	public AssetLink()
	{
	}

	public AssetLink(string assetPath)
	{
		this.assetPath = assetPath;
	}

	public UnityEngine.Object GetAsset()
	{
		if (cachedAsset == null && !string.IsNullOrEmpty(assetPath))
		{
			cachedAsset = Resources.Load(assetPath);
		}
		return cachedAsset;
	}
}
