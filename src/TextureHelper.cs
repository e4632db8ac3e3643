using UnityEngine;

public class TextureHelper
{
	private static TextureHelper instance;

	public static TextureHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TextureHelper();
			}
			return instance;
		}
	}

	public void UnloadTexture(Texture2D texture)
	{
		TextureManager.UnloadTexture(texture);
	}
}
