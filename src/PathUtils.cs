using UnityEngine;

public static class PathUtils
{
	private const string FILE_PREFIX = "file://";

	public static string GetDataRoot()
	{
		return Application.streamingAssetsPath;
	}

	public static string AppendPathComponent(string path, string component)
	{
		if (string.IsNullOrEmpty(path))
		{
			return component;
		}
		return path.TrimEnd('/', '\\') + "/" + component.TrimStart('/', '\\');
	}

	public static string AppendPathExtention(string path, string extension)
	{
		return path + "." + extension.TrimStart('.');
	}

	public static string AppendWWWFilePrefix(string path)
	{
		return path.Contains("://") ? path : FILE_PREFIX + path;
	}

	public static string RemoveWWWFilePrefix(string path)
	{
		return path.StartsWith(FILE_PREFIX) ? path.Substring(FILE_PREFIX.Length) : path;
	}
}
