// Stands in for 2D Toolkit's tk2dSpriteCollectionSize: how texture pixels map to world units.
[System.Serializable]
public class tk2dSpriteCollectionSize
{
	public enum Type
	{
		Explicit,
		PixelsPerMeter
	}

	public Type type = Type.PixelsPerMeter;
	public float orthoSize = 1f;
	public float height = 640f;
	public float pixelsPerMeter = 100f;

	public float UnitsPerPixel
	{
		get { return type == Type.PixelsPerMeter ? 1f / pixelsPerMeter : orthoSize * 2f / height; }
	}
}
