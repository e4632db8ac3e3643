// Stands in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Material material;
	public Material materialInst = new Material((Shader)null);
	public Vector3[] boundsData = { Vector3.zero, Vector3.one };
	public Vector3[] untrimmedBoundsData = { Vector3.zero, Vector3.one };

	public Bounds GetBounds()
	{
		return new Bounds(boundsData[0], boundsData[1]);
	}

	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(untrimmedBoundsData[0], untrimmedBoundsData[1]);
	}
}
