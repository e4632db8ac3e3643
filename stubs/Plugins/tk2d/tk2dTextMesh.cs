// Stands in for 2D Toolkit's tk2dTextMesh (studio-modified: MaxTextLength); keeps its text and look, shows maxChars of it.
using UnityEngine;

public class tk2dTextMesh : tk2dBaseMesh
{
	[SerializeField] private string _text = "";
	[SerializeField] private int _maxChars = 16;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public int maxChars
	{
		get { return _maxChars; }
		set { _maxChars = Mathf.Max(value, 0); }
	}

	public int MaxTextLength
	{
		get { return maxChars; }
		set { maxChars = value; }
	}

	public string VisibleText
	{
		get { return _text.Length > _maxChars ? _text.Substring(0, _maxChars) : _text; }
	}
}
