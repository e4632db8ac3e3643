using System.IO;
using BigGustave;
using UnityEngine;

public static class TextureManager
{
	public struct TextureInfo
	{
		public int width;
		public int height;
	}

	private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

	private static TextureInfo GetInfo(string path)
	{
		TextureInfo info = new TextureInfo();
		string filePath = PathUtils.RemoveWWWFilePrefix(path);
		if (!File.Exists(filePath))
		{
			return info;
		}
		byte[] header = new byte[24];
		using (FileStream stream = File.OpenRead(filePath))
		{
			if (stream.Read(header, 0, header.Length) < header.Length)
			{
				return info;
			}
		}
		for (int i = 0; i < PngSignature.Length; i++)
		{
			if (header[i] != PngSignature[i])
			{
				return info;
			}
		}
		info.width = ReadBigEndian(header, 16);
		info.height = ReadBigEndian(header, 20);
		return info;
	}

	public static Texture2D LoadTexture(string path, bool doMipMaps)
	{
		TextureInfo info = GetInfo(path);
		if (info.width <= 0 || info.height <= 0)
		{
			CustomDebug.LogError("TextureManager: can't load texture " + path);
			return null;
		}
		Texture2D texture = new Texture2D(info.width, info.height, TextureFormat.RGBA32, doMipMaps);
		texture.name = Path.GetFileNameWithoutExtension(PathUtils.RemoveWWWFilePrefix(path));
		Png png = Png.Open(PathUtils.RemoveWWWFilePrefix(path));
		Color[] pixels = new Color[info.width * info.height];
		for (int y = 0; y < info.height; y++)
		{
			for (int x = 0; x < info.width; x++)
			{
				Pixel pixel = png.GetPixel(x, info.height - 1 - y);
				pixels[y * info.width + x] = new Color32(pixel.R, pixel.G, pixel.B, pixel.A);
			}
		}
		texture.SetPixels(pixels);
		texture.Apply();
		return texture;
	}

	public static void UnloadTexture(Texture2D texture)
	{
		if (texture != null)
		{
			Object.Destroy(texture);
		}
	}

	private static int ReadBigEndian(byte[] bytes, int offset)
	{
		return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
	}
}
